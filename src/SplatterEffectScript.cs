using UnityEngine;

/// <summary>
/// Removes the splatter effect 0.5 seconds after it appears.
/// </summary>
public class SplatterEffectScript : MonoBehaviour
{
    private float destroyTimer = 0.0f;                          // The countdown until the effect gets deleted.
    private float destroyTimerMax = 0.5f;                       // The maxcount until the effect gets deleted.
	
	// Update is called once per frame
	void Update ()
    {
        if (destroyTimer >= destroyTimerMax)                    // When the countdown is done, ...
        {
            Destroy(gameObject);                                // ...destroy the whole effect.
        }
        else
        {
            destroyTimer += Time.deltaTime;
        }
	}
}
