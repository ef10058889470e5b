/*
 * Runs a ranged enemy. Once the game has started and the player is within maxDist, it turns toward
 * the player and fires a shot at them every shootCDMax seconds, setting the Animator's shoot flag
 * and clearing it again later. Any collision or trigger outside the ignored layers kills it at
 * once through GotHit, which spawns effects, asks MainScript for a drop, adds score and destroys
 * it.
 */
using UnityEngine;

public class EnemyPukeAmoebeControllerScript : MonoBehaviour
{
    private GameObject player;
    public GameObject shotPrefab;
    public Transform shotPos;
    public float maxDist = 20f;
    private bool shootable = false;
    public int scorePoints = 15;
    private bool isDead = false;

    /// <summary>
    /// Start sets this to half the cooldown, 0.375 s, which is how long the shoot flag stays true
    /// after a shot.
    /// </summary>
    private float shotResetTimerMax;
    private float shootCDMax = 0.75f;
    private float shootCDTimer = 0f;
    private float shotResetTimer = 0f;

    private Animator animator;

    private AudioSource shotSound;
    // Use this for initialization
    void Start()
    {
        player = FindObjectOfType<RabbitControllerScript>().gameObject;
        animator = gameObject.GetComponent<Animator>();

        shotResetTimerMax = shootCDMax / 2;
        shotSound = gameObject.transform.FindChild("shotSounds").GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!MainScript.instance.gameStarted)
            return;

        if (Vector3.Distance(gameObject.transform.position, player.transform.position) < maxDist)
        {
            Vector2 direction = player.transform.position - gameObject.transform.position;

            //ROTATION ADJUST
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

            // Both timers only advance while the player is in range, so leaving range pauses the
            // cooldown and the animation reset.
            if (shootCDTimer >= shootCDMax)
            {
                shotSound.Play();

                //PLAY ANIMATION
                animator.SetBool("shoot", true);

                shootCDTimer = 0;
                shotResetTimer = 0;

                GameObject newBullet = (GameObject)Instantiate(shotPrefab, shotPos.position, Quaternion.identity);
                // The shot travels along the unit vector from this enemy's centre to the player,
                // although it spawns at shotPos.
                newBullet.GetComponent<ShotMoveScript>().Dir = Vector3.Normalize(player.transform.position - gameObject.transform.position);
            }
            else
            {
                if (shotResetTimer >= shotResetTimerMax)
                {
                    //STOP ANIMATION
                    animator.SetBool("shoot", false);
                    // Resetting to 0 clears the flag again every 0.375 s until the next shot, and
                    // clearing it again has no further effect.
                    shotResetTimer = 0;
                }
                else
                {
                    shotResetTimer += Time.deltaTime;
                }

                // At 60 fps and a 0.75 s cooldown, about 45 frames pass between shots.
                shootCDTimer += Time.deltaTime;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.layer == 9 || coll.gameObject.layer == 10)
            return;

        GotHit();  
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer == 9 || coll.gameObject.layer == 10 || coll.gameObject.layer == 13)
            return;

        // Unlike the amoeba, this enemy has no life count, so a counted trigger kills it at once.
        GotHit();
    }

    public void GotHit()
    {
        // A second hit before Destroy takes effect at the end of the frame is ignored.
        if (isDead)
            return;
        isDead = true;

        //NEW SCREEN SHAKE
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
