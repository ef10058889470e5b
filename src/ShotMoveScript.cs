using UnityEngine;

/// <summary>
/// A script that is used for shooting, movement, and handling the collision of a shot.
/// </summary>
public class ShotMoveScript : MonoBehaviour
{
    /// <summary>
    /// The direction the shot should move. Gets set from its shooter.
    /// </summary>
    public Vector3 Dir { get; set; }

    /// <summary>
    /// The speed of the movement of the shot.
    /// </summary>
    public float speed = 10.0f;

    /// <summary>
    /// The maximum time the shot can exist.
    /// </summary>
    public float lifeTimeMax = 2.0f;

    private float lifeTime = 0.0f;     // The current lifetime of the existing shot.

    // Use this for initialization
    void Start()
    {
        // Both a TrailRenderer and a SpriteRenderer must be on the shot; the trail is drawn in the
        // same sorting layer and order as the sprite.
        TrailRenderer trail = gameObject.GetComponent<TrailRenderer>();
        SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
        trail.sortingLayerName = sr.sortingLayerName;
        trail.sortingOrder = sr.sortingOrder;
    }

    // Update is called once per frame
    void Update()
    {
        // Dir is not normalized here, so its length scales the speed.
        gameObject.transform.position += Dir * speed * Time.deltaTime;      // Move forward by own speed and direction.

        // Counting until the shot his a time to live of the lifeTimeMax.
        if (lifeTime >= lifeTimeMax)
        {
            Destroy(gameObject);                // Destroy the shot.
        }
        else
        {
            lifeTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// The "hit" detection. Layer specific.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        // Layer checks depend on the shot's tag: enemy shots and other shots ignore different
        // layers, and all shots pass through layers 12 and 13.
        if (coll.gameObject.layer == 8 && gameObject.tag != "Enemy")           // A non-enemy shot ignores this layer.
            return;
        else if (coll.gameObject.layer == 10 && gameObject.tag == "Enemy")           // An enemy shot ignores this layer.
            return;
        else if (coll.gameObject.layer == 13 || coll.gameObject.layer == 12)                   // Every shot ignores these layers.
            return;

        // Spawns in all circumstances an effect (as long as its a player shot) at the position of the hit.
        if (gameObject.tag == "Player")
        {
            // The splatter faces back along the shot; the -90 degrees turns the angle from Atan2
            // (0 = right) into sprite rotation (0 = up).
            GameObject splatter = (GameObject)Instantiate(MainScript.instance.splatterPrefab, gameObject.transform.position, Quaternion.identity);      // A splatter effect going in the opposite of the shots direction when hit.
            Dir = -Dir;
            Dir.Normalize();
            float rotZ = Mathf.Atan2(Dir.y, Dir.x) * Mathf.Rad2Deg;
            splatter.transform.rotation = Quaternion.Euler(0f, 0f, rotZ - 90);
        }

        // Any hit that was not skipped removes the shot, for enemy and player shots alike.
        Destroy(gameObject);    // Destroy the shot.
    }
}
