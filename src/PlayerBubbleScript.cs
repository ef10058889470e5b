using UnityEngine;

public class PlayerBubbleScript : MonoBehaviour {

    private GameObject eye;

    private Vector3 offset = new Vector3(2,3);

    // Use this for initialization
    void Start () {

        // Follows the first EyeControllerScript found at start; throws if none exists in the
        // scene.
        eye = FindObjectOfType<EyeControllerScript>().gameObject;

    }

    // Update is called once per frame
    void Update () {

        transform.position = eye.transform.position + offset;

        // Resets rotation every frame so the bubble stays upright even if a parent rotates.
        transform.eulerAngles = Vector3.zero;




    }



}
