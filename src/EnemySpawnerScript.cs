/*
 * While the Rabbit object is within 100 units, spawns a random enemy prefab as a child every five
 * seconds and launches it sideways, as long as the spawner has fewer than five children.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawnerScript : MonoBehaviour
{
    private float spawnTimerMax = -5f;
    /// <summary>
    /// This is public and starts at -5, so the first spawn comes five seconds after the player is
    /// in range.
    /// </summary>
    public float spawnTimer = -5f;
    private float forceFactor = 10f;
    private GameObject player;

    public List<GameObject> EnemyPrefabs = new List<GameObject>();

    [Range(-1, 1)]
    public int direction = 1;

    // Use this for initialization
    void Start()
    {
        if(EnemyPrefabs.Count <= 0)
            Debug.LogError("ERROR! KEINE ENEMY PREFABS");


        player = GameObject.Find("Rabbit");
    }

    // Update is called once per frame
    void Update()
    {
        if (Vector3.Distance(gameObject.transform.position, player.transform.position) <= 100)
        {
            if (spawnTimer >= 0)
            {
                // At the cap the timer stays at or above 0, so a new enemy appears on the first
                // frame a child is gone.
                if (gameObject.transform.childCount < 5)
                {
                    spawnTimer = spawnTimerMax;

                    //NEW ENEMY
                    GameObject obj = (GameObject)Instantiate(EnemyPrefabs[Random.Range(0, EnemyPrefabs.Count)], gameObject.transform.position, Quaternion.identity);
                    obj.GetComponent<Rigidbody2D>().AddForce(new Vector2(direction, 0) * forceFactor, ForceMode2D.Impulse);
                    obj.transform.parent = gameObject.transform;
                }
            }
            else
            {
                spawnTimer += Time.deltaTime;
            }
        }
    }
}
