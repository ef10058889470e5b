using UnityEngine;

public class ScreenShakeScript : MonoBehaviour
{
    public static ScreenShakeScript Instance { get; private set; }   //To aid other scripts reference this script

    public float shakeTime;
    private float waitTimer;
    private float shakeForce = 0.7f;

    private float zDistance = -20;

    // Use this for initialization
    void Start()
    {
        // A second instance keeps Instance pointing to the first one but still runs its own
        // Update.
        if (Instance != null && Instance != this)
        {
            return;
        }
        else
        {
            Instance = this;    //If the instance is missing, it will declare itself as the instance
        }

        // The starting z is kept so shaking only moves x and y and the camera depth never changes.
        zDistance = gameObject.transform.position.z;
    }
	
    // Update is called once per frame
    void Update()
    {
        // The delay counts in unscaled time, while the shake itself counts in scaled time, so a
        // pause delays the shake but not the waiting.
        if (waitTimer <= 0)
        {
            waitTimer = 0.0f;

            if (shakeTime > 0)
            {
                // Each frame adds a random offset to the current position instead of the rest
                // position, so the camera wanders during a long shake.
                gameObject.transform.position = Random.insideUnitSphere * shakeForce + gameObject.transform.position;
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, zDistance);
                shakeTime -= Time.deltaTime;
            }
            else
            {
                shakeTime = 0;
            }
        }
        else
        {
            waitTimer -= Time.unscaledDeltaTime;
        }
    }

    /// <summary>
    /// Set Shake Variables.
    /// </summary>
    /// <param name="_amount"> The duration of the shake.</param>
    /// <param name="_force"> The force of the shake.</param>
    /// <param name="_delay"> The delay until the shake starts.</param>
    public void SetNewShake(float _amount, float _force, float _delay)
    {
        // Replaces any running shake instead of adding to it.
        shakeTime = _amount;
        shakeForce = _force;
        waitTimer = _delay;
    }
}
