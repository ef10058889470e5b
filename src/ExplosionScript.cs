using UnityEngine;
using System.Collections;

/// <summary>
/// Removes the explosion object one second after it appears.
/// </summary>
public class ExplosionScript : MonoBehaviour {
    // Use this for initialization
    void Start () {
        StartCoroutine(WaitForDestroy(1f));
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private IEnumerator WaitForDestroy(float time)
    {
        yield return new WaitForSeconds(time);

        GameObject.Destroy(this.gameObject);
    }
}
