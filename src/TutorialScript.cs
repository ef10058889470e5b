/*
 * Holds play off for about twelve seconds by keeping MainScript's gameStarted false each frame,
 * then sets it true once and stops.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
    private bool active;
    private RabbitControllerScript rcs;
    private float timer = -12;

    // Use this for initialization
    private void Start()
    {
        rcs = FindObjectOfType<RabbitControllerScript>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (active)
            return;

        // The timer starts at -12 and counts up by scaled frame time, so this branch first runs
        // about 12 seconds in.
        if (timer >= 0)
        {
            MainScript.instance.gameStarted = true;
            active = true;
        }
        else
        {
            timer += Time.deltaTime;
            MainScript.instance.gameStarted = false;
        }
    }
}
