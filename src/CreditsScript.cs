using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsScript : MonoBehaviour {

    private Vector3 scrollSpeed;
    public float creditsSpeed = 1;

    // Use this for initialization
    void Start () {
        // Read once in Start, so changing creditsSpeed later has no effect.
        scrollSpeed = new Vector3(0, creditsSpeed);
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Loading the scene is not awaited, so the scroll below still runs this frame.
            SceneManager.LoadScene("menu");
        }

        gameObject.transform.position += scrollSpeed * Time.deltaTime;
    }
}
