/*
 * Every spawnerCDMax seconds, spawns a cloud below the spawner with a random sprite from
 * cloudPrefabs. It sets the cloud's CloudMoveScript to travel horizontally toward endPos's x at a
 * random speed between minSpeed and maxSpeed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudSpawnerScript : MonoBehaviour
{
    public GameObject cloudPrefab;
    public List<Sprite> cloudPrefabs = new List<Sprite>();

    public float posRange = 5;
    public Transform startPos;
    private Transform startPosBeginn;
    public Transform endPos;
    public float endPosRange;
    private float spawnerCDTimer = 0f;
    private float spawnerCDMax = 2f;

    public float minSpeed = 1;
    public float maxSpeed = 5;

    private float startPosY;

    void Start()
    {
        // This keeps a reference to the spawner's own transform, so it follows the spawner when it
        // moves.
        startPosBeginn = gameObject.transform;
    }
    void Update()
    {
        // Resetting startPos every frame keeps the random downward offsets from adding up across
        // spawns.
        startPos.position = startPosBeginn.position;
        if (spawnerCDTimer > spawnerCDMax)
        {
            spawnerCDTimer = 0f;

            startPosY = startPos.position.y;
            // Example: posRange 5 places the cloud from 1 to 5 units below.
            startPosY -= Random.Range(100, posRange * 100) / 100f;
            startPos.position = new Vector3(startPos.position.x, startPosY, startPos.position.z);

            GameObject newCloud = (GameObject)Instantiate(cloudPrefab, startPos.position, Quaternion.identity);

            Sprite cloudPre = cloudPrefabs[Random.Range(0, cloudPrefabs.Count)];
            newCloud.GetComponent<SpriteRenderer>().sprite = cloudPre;

            // Dir has only an x component and is not normalized, so its length also scales the
            // cloud's speed.
            newCloud.GetComponent<CloudMoveScript>().Dir = new Vector3(endPos.position.x, startPos.position.y, startPos.position.z) - startPos.position;
            newCloud.GetComponent<CloudMoveScript>().speed = Random.Range(minSpeed * 100, maxSpeed * 100) / 100f;
            
        }
        else
        {
            spawnerCDTimer += Time.deltaTime;
        }
    }
}
