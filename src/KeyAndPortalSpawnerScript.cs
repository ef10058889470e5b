/*
 * On Awake, places one key at a random key spawn point and a portal at a spawn point chosen to lie
 * far from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeyAndPortalSpawnerScript : MonoBehaviour {
	public GameObject keyPrefab;
	public GameObject portalPrefab;
	public List<Transform> keySpawnPositions = new List<Transform>();
	public List<Transform> portalSpawnPositions = new List<Transform>();
    void Awake () {
        int keySpawnIndex = Random.Range(0, keySpawnPositions.Count);

        Instantiate(keyPrefab, keySpawnPositions[keySpawnIndex].position, Quaternion.identity);

        int portalSpawnIndex = Random.Range(0, portalSpawnPositions.Count);
        float portalMaxKeyDist = Vector3.Distance(keySpawnPositions[keySpawnIndex].position, portalSpawnPositions[portalSpawnIndex].position);

        // Three more random portal candidates are drawn and the farthest from the key is kept, so
        // the portal tends away from the key without being sure to get the farthest point;
        // repeated picks are possible.
        for (int i = 0; i < 3; i++) {
            int candidateIndex = Random.Range(0, portalSpawnPositions.Count);
            float dist = Vector3.Distance(keySpawnPositions[keySpawnIndex].position, portalSpawnPositions[candidateIndex].position);
            if (dist > portalMaxKeyDist) {
                portalMaxKeyDist = dist;
                portalSpawnIndex = candidateIndex;
            }
        }

        Instantiate(portalPrefab, portalSpawnPositions[portalSpawnIndex].position, Quaternion.identity);
    }
}
