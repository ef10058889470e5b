/*
 * When no joystick is connected, moves the crosshair to the mouse position projected into the
 * world at z 0, unless the game is paused.
 */
using UnityEngine;

public class CrosshairScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetJoystickNames().Length <= 0)
        {
            Vector3 mousePos = Input.mousePosition;
            // This reduces to minus the camera's z, so a camera at z -10 projects at depth 10.
            mousePos.z = Camera.main.farClipPlane - (Camera.main.farClipPlane + Camera.main.gameObject.transform.position.z);

            Vector3 p = Camera.main.ScreenToWorldPoint(mousePos);

            if (!MainScript.instance.GamePaused)
            {
                gameObject.transform.position = new Vector3(p.x, p.y, 0);
            }

        }
        else
        {
        }
    }
}
