using UnityEngine;
using System.Collections;

public class ComicTexteParticleScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // The comic text removes itself after three seconds.
        StartCoroutine(WaitForDestroy(3));
    }

    // Update is called once per frame
    void Update()
    {

    }

    private IEnumerator WaitForDestroy(float time)
    {
        yield return new WaitForSeconds(time);

        GameObject.Destroy(this.gameObject);
    }
}
