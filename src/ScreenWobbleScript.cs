using UnityEngine;

/// <summary>
/// This script is used for the Visualisation for the enemies screen. Creates a wobbly effect on the whole screen.
/// </summary>
public class ScreenWobbleScript : MonoBehaviour
{
    public static ScreenWobbleScript instance;              // Give all ScreenWobbleScript references.

    public Material wobbleMat;                              // The material with the screenwobble shader.

    private bool increaseWobble = false;                    // The bollean for increasing the wobble shader.
    private bool decreaseWobble = true;                     // The bollean for decreasing the wobble shader.
    private float decrease = 0.75f, increase = 0.15f;       // The multipliers for turning down the wobble.
    private float factor = 2.5f;                            // The factor of turning the wobble down.

    // Use this for initialization
    void Start()
    {
        // Only the first instance becomes the shared one; later ones keep their own wobble but are
        // not reachable through instance.
        if (instance == null)
            instance = this;

        // The wobble strength lives on the shared material, so every user of wobbleMat sees this
        // value.
        wobbleMat.SetFloat("_Magnitude", 0.8f);                     // Start the wobbling at this effect strenght.
    }

    // Update is called once per frame
    void Update()
    {
        if (decreaseWobble)
        {
            // The rate starts at 0.75 per second and shrinks by 1/2.5 per second down to 0.15, so
            // the wobble slows as it fades.
            float val = wobbleMat.GetFloat("_Magnitude") - decrease * Time.deltaTime;               // Sets new value to decrease the wobble.
            decrease = (decrease - ((Time.deltaTime) / factor)) < 0.15f ? 0.15f : decrease - ((Time.deltaTime) / factor);           // Sets new decrease factor.
            // When the strength reaches 0 the decrease stops and the level is shown without
            // wobble.
            if (val <= 0)                                   // Limit the no wobble effect.
            {
                val = 0;
                decreaseWobble = false;                     // Turns off the wobble.
            }
            wobbleMat.SetFloat("_Magnitude", val);          // Sets new wobble strenght.
        }
        if (increaseWobble)
        {
            // The rate starts at 0.15 per second and grows by 1/2.5 per second up to 0.75; the rise
            // stops at the start strength 0.8.
            float val = wobbleMat.GetFloat("_Magnitude") + increase * Time.deltaTime;               // Sets new value to increase the wobble.
            increase = (increase + ((Time.deltaTime) / factor)) > 0.75f ? 0.75f : increase + ((Time.deltaTime) / factor);           // Sets new increase factor.
            if (val >= 0.8f)                                // Limit the full wobble effect.
            {
                val = 0.8f;
                increaseWobble = false;                     // Stops the rise.
            }
            wobbleMat.SetFloat("_Magnitude", val);          // Sets new wobble strenght.
        }

    }
    #region Public Functions

    /// <summary>
    /// Sets the effect of the screenWobble to on.
    /// </summary>
    public void SetIncreaseWobble()
    {
        // Called when the rabbit reaches the exit with the key.
        increaseWobble = true;                              // Turn on the wobble.
    }

    #endregion Public Functions


    #region system functions
    /// <summary>
    /// A system function for the shader to shw the material of which shader its using.
    /// </summary>
    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        // Every rendered frame of this camera is drawn through the wobble material, even when the
        // strength is 0.
        Graphics.Blit(src, dst, wobbleMat);
    }
    #endregion system functions
}
