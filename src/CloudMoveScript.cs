/*
 * Moves a cloud along Dir at speed units per second and destroys it once its lifetime counter
 * reaches lifeTimeMax; the spawner sets Dir and speed.
 */
using UnityEngine;

public class CloudMoveScript : MonoBehaviour
{
    private float lifeTime = 0f;
    public float lifeTimeMax = 20f;

    public Vector3 Dir { get; set; }
    public float speed { get; set; }


    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += Dir * speed * Time.deltaTime;

        if (lifeTime >= lifeTimeMax)
        {
            Destroy(gameObject);
        }
        else
        {
            lifeTime += Time.deltaTime;
        }
    }
}
