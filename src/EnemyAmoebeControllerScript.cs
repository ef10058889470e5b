/*
 * Drives an amoeba enemy with physics. Once the game has started it faces the player every physics
 * step, pulls toward them within maxDist and otherwise drifts with random force. Collisions kill
 * it at once, while triggers cost a life and knock it back until no lives are left. GotHit spawns
 * an explosion and comic text, asks MainScript for a drop, adds score and destroys the object.
 */
using UnityEngine;

public class EnemyAmoebeControllerScript : MonoBehaviour
{
    /// <summary>
    /// This starts at 1, so the first counted trigger brings it to 0 and calls GotHit instead of
    /// knocking it back.
    /// </summary>
    private float lifes = 1;

    private Rigidbody2D rigiB;
    public float maxAcc = 5;
    public float maxDist = 10f;
    private GameObject player;
    public int scorePoints = 10;
    private bool isDead = false;

    // Use this for initialization
    void Start()
    {
        rigiB = gameObject.GetComponent<Rigidbody2D>();
        player = FindObjectOfType<RabbitControllerScript>().gameObject;
    }
    void FixedUpdate()
    {
        if (!MainScript.instance.gameStarted)
            return;

        Vector2 direction = player.transform.position - gameObject.transform.position;

        //ROTATION ADJUST
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        if (Vector3.Distance(gameObject.transform.position, player.transform.position) < maxDist)
        {
            // The raw offset is not normalized, so the pull grows with distance, up to nearly
            // maxDist.
            Vector3 force = player.transform.position - gameObject.transform.position;
            rigiB.AddForce(force);
        }
        else
        {
            // x is random in [-maxAcc/2, maxAcc/2); y is random in [-1.5, 1.5).
            rigiB.AddForce(new Vector2((Random.Range(0, maxAcc * 100) - (maxAcc / 2) * 100) / 100, (Random.Range(-150, 150) )/100f));
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Objects on layers 9 and 10 never count as a hit, and triggers also ignore layer 13.
        if(coll.gameObject.layer == 9 || coll.gameObject.layer == 10)
            return;

        GotHit();
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer == 9 || coll.gameObject.layer == 10 || coll.gameObject.layer == 13)
            return;

        lifes--;

        if (lifes > 0)
        {
            // The knockback impulse is five times the offset from the trigger's object to this
            // enemy.
            rigiB.AddForce((gameObject.transform.position - coll.transform.position) * 5, ForceMode2D.Impulse);
        }
        else
        {
            GotHit();
        }
    }

    public void GotHit()
    {
        // A second hit before Destroy takes effect at the end of the frame is ignored.
        if (isDead)
            return;
        isDead = true;

        ScreenShakeScript.Instance.SetNewShake(0.25f, 0.5f, 0);

        //NEW EXPLOSION
        GameObject expl = (GameObject)Instantiate(MainScript.instance.explosionPrefab, gameObject.transform.position, Quaternion.identity);
        SoundManagerScript.Instance.AddSound(expl.GetComponent<AudioSource>());

        //NEW COMIC TEXTE
        Instantiate(MainScript.instance.comicTexteParticlePrefab[Random.Range(0, MainScript.instance.comicTexteParticlePrefab.Count)], gameObject.transform.position, Quaternion.identity);

        MainScript.instance.CheckForEnemyDrop(gameObject.transform.position);
        HighscoreManagerScript.Instance.AddScore(scorePoints, gameObject.transform.position);
        Destroy(gameObject);
    }
}
