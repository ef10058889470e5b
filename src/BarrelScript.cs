/*
 * Shakes the screen, spawns a 4x-scaled green explosion whose sound goes to the sound manager, and
 * calls GotHit on every ExplosiveEnemy inside radius, then destroys itself, whenever a collider on
 * layer 12 or 13 enters the barrel's trigger.
 */
using UnityEngine;

public class BarrelScript : MonoBehaviour {



    /// <summary>
    /// Blast radius for OverlapCircleAll in world units. Unlike the explosion sprite, it is not
    /// scaled with the barrel.
    /// </summary>
    float radius = 12;



    // Use this for initialization
    void Start () {
      
    
    }

    // Update is called once per frame
    void Update () {
    }


    private void OnTriggerEnter2D(Collider2D coll) {
        if (coll.gameObject.layer == 12 || coll.gameObject.layer == 13) {
            ScreenShakeScript.Instance.SetNewShake(0.5f, 0.5f, 0f);

            GameObject boom = (GameObject)Instantiate(MainScript.instance.explosionPrefab, gameObject.transform.position, Quaternion.identity);
            boom.transform.localScale *= 4.0f;
            // The two scalings multiply, so a barrel with x scale 1.5 gives an explosion 6 times
            // the prefab's scale.
            boom.transform.localScale *= gameObject.transform.localScale.x;
           boom.GetComponent<SpriteRenderer>().color = new Color32(66, 181, 0, 255);



            SoundManagerScript.Instance.AddSound(boom.GetComponent<AudioSource>());


            Collider2D[] hitColliders = Physics2D.OverlapCircleAll(gameObject.transform.position, radius);



            foreach (var item in hitColliders) {
                if (item.tag == "ExplosiveEnemy") {
                    // A tagged collider may carry any one of these three enemy scripts. For the
                    // missing ones the GotHit call throws, and each empty catch lets the next try
                    // and the loop continue.
                    try
                    {
                        item.GetComponent<EnemyAmoebeControllerScript>().GotHit();
                    }
                    catch (System.Exception)
                    {

                    }

                    try
                    {
                        item.GetComponent<EnemyPukeAmoebeControllerScript>().GotHit();
                    }
                    catch (System.Exception)
                    {

                    }

                    try
                    {
                        item.GetComponent<TentacleScript>().GotHit();
                    }
                    catch (System.Exception)
                    {

                    }




                }
            }



            Destroy(this.gameObject);
        }
    }
}
