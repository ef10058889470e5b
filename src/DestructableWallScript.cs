/*
 * Breaks the wall when a boosting player collides with it. It hides the parent's sprite, disables
 * this collider, activates the hidden bricks with random impulses and spin, plays a sound, shakes
 * the screen and adds score. After a delay it fades the bricks out. Start must collect the bricks
 * from the first child before any collision.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestructableWallScript : MonoBehaviour {
    private List<GameObject> allBricks = new List<GameObject>();
    private Dictionary<GameObject, SpriteRenderer> allBrickSpriteR = new Dictionary<GameObject, SpriteRenderer>();
    private bool destroyed = false;
    private bool fadeOut = false;

    /// <summary>
    /// Starting at -5 makes the fade begin five seconds after the break, while Update counts this
    /// up to 0.
    /// </summary>
    private float destroyTimer = -5f;

    private AudioSource breakSound;

    // Use this for initialization
    void Start () {
        int childs = gameObject.transform.GetChild(0).childCount;

        for(int i = 0; i < childs; i++)
        {
            allBricks.Add(gameObject.transform.GetChild(0).GetChild(i).gameObject);
        }

        foreach(GameObject g in allBricks)
        {
            allBrickSpriteR.Add(g, g.GetComponent<SpriteRenderer>());
            g.SetActive(false);
        }

        breakSound = gameObject.transform.FindChild("breakSound").GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {
	if(fadeOut && !destroyed)
        {
            float fadeSpeed = 0.1f;
            if (destroyTimer >= 0)
            {
                foreach (GameObject g in allBricks)
                {
                    // Alpha drops by 0.1 per second, so a fully opaque brick takes ten seconds to
                    // vanish.
                    allBrickSpriteR[g].color = new Color(allBrickSpriteR[g].color.r, allBrickSpriteR[g].color.g, allBrickSpriteR[g].color.b, allBrickSpriteR[g].color.a - fadeSpeed * Time.deltaTime);

                    if (allBrickSpriteR[g].color.a <= 0)
                    {
                        Destroy(g);
                        // The current pass still finishes, so every brick that reaches zero alpha
                        // in that frame is destroyed, and destroyed then ends the fading.
                        destroyed = true;
                    }
                }
            }
            else
            {
                destroyTimer += Time.deltaTime;
            }
        }

	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.gameObject.tag.Equals("Player") && coll.gameObject.GetComponent<RabbitControllerScript>().GetBoosting())
        {
            gameObject.transform.parent.gameObject.GetComponent<SpriteRenderer>().enabled = false;
            gameObject.GetComponent<BoxCollider2D>().enabled = false;

            fadeOut = true;

            ScreenShakeScript.Instance.SetNewShake(0.5f, 1, 0);

            HighscoreManagerScript.Instance.AddScoreItem(30);

            foreach(GameObject g in allBricks)
            {
                g.SetActive(true);
                Rigidbody2D g2D = g.GetComponent<Rigidbody2D>();
                // The impulse points away from the player with a vertical offset from -2 to 1 and
                // is scaled by 1 to 9, because integer Range excludes its maximum.
                g2D.AddForce((gameObject.transform.position - coll.transform.position + new Vector3(0, Random.Range(0,4) - 2, 0)) * Random.Range(1, 10), ForceMode2D.Impulse);
                g2D.AddTorque(Random.Range(0, 500));
            }

            breakSound.Play();
        }
    }
}
