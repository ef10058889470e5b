using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script is used for the Controller of the Rabbit.
/// </summary>
public class RabbitControllerScript : MonoBehaviour
{
    /// <summary>
    /// Used for limit the minimum cam.FOV value.
    /// </summary>
    public float minCam { get; private set; }

    /// <summary>
    /// Used for limit the maximum cam.FOV value.
    /// </summary>
    public float maxCam { get; private set; }

    private Camera cam;             // The main camera.
    private float zoomInput;        // The input value for Zooming.

    public float speed;             // The speed of the Rabbit.
    public GameObject eye;          // The eye (child) of the Rabbit.
    private Sprite eyeSprite;       // The default eye Sprite (used for the blinking behavior).
    private SpriteRenderer eyeSR;   // The SpriteRenderer of the eye (used for the blinking behavior).

    /// <summary>
    /// The SpriteRenderer of the vein (child) threw with the Rabit. (Used to blink when hit by an enemy shot)
    /// </summary>
    public SpriteRenderer adernsSR;

    /// <summary>
    /// All the SpriteRenderers of the Rabbit. (Used to blink when hit by an enemy shot)
    /// </summary>
    public List<SpriteRenderer> rabbitSRs;
    public bool lookDirLeft;    // The Info if the Rabbit is looking left.

    /// <summary>
    /// The new maximum value of boost.
    /// </summary>
    private float boostValueMax = 1.0f;

    /// <summary>
    /// The value of boost regeneration per second.
    /// </summary>
    public float boostGenerationPerSec = 0.2f;

    /// <summary>
    /// The value of boost consumption per second.
    /// </summary>
    public float boostUsingPerSec = 0.5f;

    /// <summary>
    /// The multiplier for speed when boosting.
    /// </summary>
    public float boostMultiplier = 1.5f;

    private float boostValue;           // The current value of the boost.
    private bool boosting;              // The Info if the Rabbit is current boosting.

    /// <summary>
    /// The maximum acceleration.
    /// </summary>
    public Vector3 accelerationMax = new Vector3(3, 3);

    /// <summary>
    /// The deceleration per second.
    /// </summary>
    public Vector3 decelerationpersec = new Vector3(1, 1);

    private EyeControllerScript eyeCS;      // Give all EyeControllerScript references.
    private Vector3 moveInput;              // The current movement Input.
    private Vector3 acceleration;           // The current value of the acceleration.
    public Transform keyPos;                // The transform of the childobject of the rabbit which a key uses if found.
    public bool keyInInventory;             // The Info if the Rabbit has found a key.

    private bool isInvinsible = false;              // The Info if the Rabbit is currently invinsible.

    /// <summary>
    /// The current timer for the invinsibility (is reset every time the rabbit got hit).
    /// </summary>
    private float playerInvTimer = 3;

    /// <summary>
    /// The maximum value of playerInvTimer.
    /// </summary>
    private float playerInvTimerMax = 2;

    private float blinkTimer = 0.0f;        // The current timer for a change of blinking.
    private float blinkTimerMax = 0.1f;     // The maximum value of the blinkTimer.
    /// <summary>
    /// Seconds the boost stays locked once boostValue runs low; counted in BoostHandler while
    /// boostCD is set.
    /// </summary>
    private float boostCDTime = 3;          // The time how long the CD for Boost is lasting.
    private float boostCDTimer;             // The current timer for the boost CD.
    private bool boostCD;                   // The info if its still in Cooldown.
    private EyeVeinScript evs;              // The evs for getting the position of the veins in the eye.
    /// <summary>
    /// Set only by pressing the shield input while shieldReady is true, and cleared by the first
    /// CheckForShieldHit, so one hit removes the shield.
    /// </summary>
    private bool shieldActive;              // The information if the shield is up (for preventing the chance of allowing just one shot to destroy the shield).
    private GameObject shield;              // The Shield of the rabbit (can set active and inactive for a shield), used for hiding and unhiding the shield.
    private GameObject shieldUI;            // The shield UI (appears if a shield is ready).
    public UnityEngine.UI.Image RabbitBoostCDImage;     // The UI element for the BoostCoolDown.
    private GameObject boostEffect;         // The child of the rabbit which isn't used until hes moving.
    private SpriteRenderer boostSR;         // The SpriteRenderer of the boostEffect.
    private AudioSource itemPickUpSound;    // The pickUpItemSound.
    private AudioSource keySound;           // The keySound.

    public bool IsInvinsible// Used for accessing the current Info about the Rabbits Invisibility.
    {
        get
        {
            return isInvinsible;
        }
        set
        {
            isInvinsible = value;
        }
    }
    public bool shieldReady// Used for accessing the current Info about the rabbits shield.
    {
        get; private set;
    }
    /// <summary>
    /// False while any BossControllerScript exists at Start; then only BossFightSetStart lets
    /// Update run the rabbit.
    /// </summary>
    public bool gameStart { get; private set; }

    // Use this for initialization
    private void Start()
    {
        minCam = 60;
        maxCam = 120;
        cam = Camera.main;

        eyeCS = eye.GetComponent<EyeControllerScript>();
        eyeSR = eye.GetComponent<SpriteRenderer>();
        evs = FindObjectOfType<EyeVeinScript>();
        shield = gameObject.transform.FindChild("RabbitShield").gameObject;
        shield.SetActive(false);

        // If any boss is present in the scene, the rabbit waits for BossFightSetStart; if the
        // lookup throws, the rabbit starts at once.
        try
        {
            BossControllerScript[] bosses = FindObjectsOfType<BossControllerScript>();
            if (bosses.ToList().Count > 0)
                gameStart = false;
            else
                gameStart = true;
        }
        catch (System.Exception)
        {
            gameStart = true;
        }

        // GameObject.Find only finds active objects, so "shieldUI" must be active in the scene
        // when Start runs; it is hidden right after being found.
        shieldUI = GameObject.Find("shieldUI");
        shieldUI.SetActive(false);
        boostEffect = gameObject.transform.FindChild("BoostEffect").gameObject;
        boostSR = boostEffect.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
        boostEffect.SetActive(false);

        itemPickUpSound = transform.FindChild("Sounds").FindChild("itemPickUpSound").GetComponent<AudioSource>();
        keySound = transform.FindChild("Sounds").FindChild("keySound").GetComponent<AudioSource>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Nothing moves, zooms, blinks or counts down until both the global start flag and this
        // rabbit's own start flag are set.
        if (!MainScript.instance.gameStarted || !gameStart)
            return;

        #region Movement
        moveInput.x = Input.GetAxisRaw("RabbitHorizontal");
        moveInput.y = Input.GetAxisRaw("RabbitVertical");

        AccelerationHandler();

        // Read after AccelerationHandler so the boost check in BoostHandler uses this frame's
        // acceleration.
        boosting = Input.GetAxisRaw("RabbitBoost") > 0 ? true : false;

        BoostHandler();
        #endregion Movement

        #region Zooming
        zoomInput = Input.GetAxisRaw("RabbitZoom");

        CameraHandler();
        #endregion Zooming

        #region InvUI
        // The UI receives the value after BoostHandler has already spent or regenerated it this
        // frame.
        MainScript.instance.SetRabbitBoostValueInUI(boostValue);
        #endregion InvUI

        #region Player Hit & Invinsibility
        BlinkyBlinky();                 // A little function to blink.

        // playerInvTimer counts up from 0 after a hit; with playerInvTimerMax 2 the rabbit stays
        // invincible for about 2 seconds, or about 1 second after a shield hit sets it to 1.
        if (playerInvTimer <= playerInvTimerMax)       // While the Invinsibility is lasting, ...
        {
            playerInvTimer += Time.deltaTime;
            IsInvinsible = true;
        }
        else                                            // In the time of vulnerability, ...
        {
            IsInvinsible = false;
        }
        #endregion Player Hit & Invinsibility

        #region Shield
        // The shield can only be raised once per pickup: shieldReady is cleared here and only
        // SetShieldReady sets it again.
        if (Input.GetAxis("Shield") > 0 && shieldReady && !shieldActive)       // If shield is ready the shield can be thrown up or down.
        {
            shield.gameObject.SetActive(true);
            shieldActive = true;
            shieldReady = false;

            shieldUI.SetActive(false);
            eyeCS.SetShield(true);
        }
        #endregion Shield
    }

    #region CenterUpdateFunctions
    /// <summary>
    /// This function is used by the Update function to handle the Acceleration stuff.
    /// </summary>
    private void AccelerationHandler()
    {
        // Prevent the chance for adding to the Acceleration an unwanted combination of 0.5.
        if (moveInput.x >= 0.5f || moveInput.x <= -0.5f)
        {
            // Full diagonal input is cut to 0.5 on each axis so a diagonal adds 0.5 + 0.5 per
            // frame instead of 1 + 1.
            if (moveInput.y >= 0.5f || moveInput.y <= -0.5f)
            {
                moveInput.x = moveInput.x > 0 ? 0.5f : -0.5f;
                moveInput.y = moveInput.y > 0 ? 0.5f : -0.5f;
            }
        }

        // Flipping the rabbit sprite depending on his looking side.
        if (moveInput.x > 0)                            // Looking right...
        {
            evs.SetDefaultPos();
            // The boost effect sits on the side behind the rabbit; its x is mirrored only when it
            // is on the wrong side, so repeated frames do not flip it back.
            boostEffect.transform.localPosition = boostEffect.transform.localPosition.x > 0 ? new Vector3(boostEffect.transform.localPosition.x * -1, boostEffect.transform.localPosition.y) : boostEffect.transform.localPosition;
            boostSR.flipX = false;
            foreach (SpriteRenderer rabSR in rabbitSRs)
            {
                rabSR.flipX = false;
            }
        }
        else if (moveInput.x < 0)                       // Looking left...
        {
            // Zero horizontal input keeps the last facing, so sprites are only changed while
            // moving left or right.
            evs.SetLeftPositionPoint();
            boostEffect.transform.localPosition = boostEffect.transform.localPosition.x < 0 ? new Vector3(boostEffect.transform.localPosition.x * -1, boostEffect.transform.localPosition.y) : boostEffect.transform.localPosition;
            boostSR.flipX = true;
            foreach (SpriteRenderer rabSR in rabbitSRs)
            {
                rabSR.flipX = true;
            }
        }


        // Build a new acceleration.
        if (moveInput.x != 0 && moveInput.y != 0 || (moveInput.x != 0 || moveInput.y != 0))  //And it's in the limit.
        {
            // Input is added every frame, not scaled by time, so acceleration builds faster at
            // higher frame rates until the clamp below.
            acceleration += moveInput;
        }

        // Decelerating outside of the active input direction.
        if (acceleration.x > 0)      // While the movement is to the right, ...
        {
            // Decay moves toward zero and stops at zero without crossing it; e.g. x = 0.01 with
            // deceleration 1 and deltaTime 0.02 gives 0, not -0.01.
            float newDC = acceleration.x - decelerationpersec.x * Time.deltaTime > 0 ? acceleration.x - decelerationpersec.x * Time.deltaTime : 0;
            acceleration = new Vector3(newDC, acceleration.y);
        }
        else if (acceleration.x < 0) // While the movement is to the left, ...
        {
            float newDC = acceleration.x + decelerationpersec.x * Time.deltaTime < 0 ? acceleration.x + decelerationpersec.x * Time.deltaTime : 0;
            acceleration = new Vector3(newDC, acceleration.y);
        }

        // The y axis decays independently of x, so a diagonal can end with one axis already at
        // zero.
        if (acceleration.y > 0)      // While the movement is upwards, ...
        {
            float newDC = acceleration.y - decelerationpersec.y * Time.deltaTime > 0 ? acceleration.y - decelerationpersec.y * Time.deltaTime : 0;
            acceleration = new Vector3(acceleration.x, newDC);
        }
        else if (acceleration.y < 0) // While the movement is downwards, ...
        {
            float newDC = acceleration.y + decelerationpersec.y * Time.deltaTime < 0 ? acceleration.y + decelerationpersec.y * Time.deltaTime : 0;
            acceleration = new Vector3(acceleration.x, newDC);
        }


        // Limit the acceleration (while pushing the spezific direction).
        //To the left or to the right.
        if (acceleration.x <= -accelerationMax.x)           acceleration = new Vector3(-accelerationMax.x, acceleration.y);
        else if (acceleration.x >= accelerationMax.x)       acceleration = new Vector3(accelerationMax.x, acceleration.y);

        // Upwards or downwards.
        if (acceleration.y <= -accelerationMax.y)           acceleration = new Vector3(acceleration.x, -accelerationMax.y);
        else if (acceleration.y >= accelerationMax.y)       acceleration = new Vector3(acceleration.x, accelerationMax.y);
    }
    /// <summary>
    /// A Boost Handler for Boost Activation and Regeneration.
    /// </summary>
    private void BoostHandler()
    {
        // The boost only takes effect outside the cooldown; holding the button during the cooldown
        // moves at normal speed.
        if (boosting && !boostCD)                                       // If the Boost is used and the CD is not active, ..
        {
            if (!boostEffect.activeInHierarchy)
                boostEffect.SetActive(true);

            // The position moves by acceleration, not by input, so the rabbit keeps drifting after
            // the keys are released until the decay reaches zero.
            gameObject.transform.position += acceleration * speed * boostMultiplier * Time.deltaTime;       // Rabbit gets boost applied.
            boostValue -= boostUsingPerSec * Time.deltaTime;                                                //  Remove boost value.

            // Cooldown starts when less than one more frame of use remains, e.g. 0.5 per second at
            // 60 fps is about 0.0083, so boostValue does not go noticeably below zero.
            if (boostValue <= boostUsingPerSec * Time.deltaTime)         // If the boost is nearly used up, ... it wil switch the VisualCue.
            {
                boostCD = true;
                RabbitBoostCDImage.color = Color.red;                   // Visual Cue if the Boost is Active is Red.

            }
        }
        else                                                            // If there is no boost applied.
        {
            gameObject.transform.position += acceleration * speed * Time.deltaTime;

            if (boostEffect.activeInHierarchy)
                boostEffect.SetActive(false);
        }

        if (boostCD)                                                    // If the boost cooldown is active, ...
        {
            // The timer only resets once it reaches boostCDTime, so the lock lasts about 3 seconds
            // from the frame the boost ran out.
            if (boostCDTimer >= boostCDTime)                            // While the Cooldown is lasting.
            {
                boostCDTimer = 0.0f;
                boostCD = false;                                        // Reset Boost CoolDown.
                RabbitBoostCDImage.color = Color.white;                 // A Visual Cue that the bost active again, is white.
            }
            else
            {
                boostCDTimer += Time.deltaTime;
            }
        }

        // No regeneration during the cooldown; at 0.2 per second an empty boost needs about 5 more
        // seconds to refill to 1.
        if (!boostCD)                                                   // While the Cooldown isnt aktive, ...
        {
            boostValue += boostGenerationPerSec * Time.deltaTime;       // Rebuild the boost value by the time.
        }


        // Only the upper bound is clamped here; the lower bound relies on the cooldown check
        // above.
        if (boostValue >= boostValueMax)                                // Limit the Boostvalue to his max.
        {
            boostValue = boostValueMax;
        }
    }
    /// <summary>
    /// Handle the zooming/camera settings.
    /// </summary>
    private void CameraHandler()
    {
        // Zoom input is added per frame without deltaTime, then clamped to 60..120.
        cam.fieldOfView += (zoomInput);

        if (cam.fieldOfView >= maxCam)
        {
            cam.fieldOfView = maxCam;
        }
        else if (cam.fieldOfView <= minCam)
        {
            cam.fieldOfView = minCam;
        }
    }
    /// <summary>
    /// A function for blinking of the rabbit.
    /// </summary>
    private void BlinkyBlinky()
    {
        // While invincible, the eye and all rabbit renderers toggle every 0.1 seconds.
        if (IsInvinsible)
        {
            if (blinkTimer >= blinkTimerMax)            // When the blinkTimer is over, ...
            {
                blinkTimer = 0.0f;

                eyeSR.enabled = !eyeSR.enabled;         // ... switch the eye and its children ...
                foreach (SpriteRenderer rabSR in rabbitSRs)
                {
                    rabSR.enabled = !rabSR.enabled;     // ... or switch the whole rabbit SRs.
                }
            }
            else
            {
                blinkTimer += Time.deltaTime;
            }
        }
        else
        {
            // When invincibility ends, all renderers are switched back on so the rabbit is not
            // left hidden on an "off" blink phase.
            if (!eyeSR.enabled)
            {
                eyeSR.enabled = true;

                foreach (SpriteRenderer rabSR in rabbitSRs)
                {
                    rabSR.enabled = true;
                }
            }
        }
    }
    #endregion CenterUpdateFunctions

    #region onCollisionExit

    /// <summary>
    /// Is called when the player hits something - Checks for the right checks and resets it's invinsibility timer.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {

        // Gets all the correct Layer hits that the Player should not react on.
        if (coll.gameObject.layer == 8)
            return;
        else if (coll.gameObject.layer == 9)
        {
            // Resets motion.
            acceleration = Vector3.zero;
            return;
        }


        // Gives the EyeController panic, in moment he should freak out.
        eyeCS.SetGotHitAndDontFreakOut();

        if (IsInvinsible)       // If True, ...
            return;             // ... nothing happence.

        // A raised shield absorbs the hit instead of losing a life, and sets a shorter
        // invincibility.
        if (CheckForShieldHit())    // If player has a shield and it hasnt been used yet...
        {
            return;
        }

        ////////////////// if both is not there, the player is hit by an enemy.//////////////////
        MainScript.instance.PlayerGotHit();     // Player is hit, and has to make an consequence.
        // Invincibility starts after the hit is reported, so contacts on the next frames are
        // ignored for about 2 seconds.
        ResetInvTimer();                        // Resets Players Invinsibility
    }
    /// <summary>
    /// Is called when the player collides with something - Checks for the right checks and resets his invinsibility timer.
    /// </summary>
    private void OnCollisionStay2D(Collision2D coll)
    {
        // Gets all the correct Layer hits that the Player should not react on.
        if (coll.gameObject.layer == 8)
            return;
        else if (coll.gameObject.layer == 9)
        {
            acceleration = Vector3.zero;
            return;
        }


        eyeCS.SetGotHitAndDontFreakOut();       // Gives the EyeController panic, in moment he should freak out.

        if (IsInvinsible)       // If True, ...
            return;             // ... nothing happence.

        if (CheckForShieldHit())
        {
            return;
        }

        ////////////////// if both is not there, the player is hit by an enemy //////////////////
        MainScript.instance.PlayerGotHit();
        ResetInvTimer();
    }
    /// <summary>
    /// Is called when the player collider a Trigger - Checks for the right checks and resets his invinsibility timer.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D coll)
    {
        // Gets all the correct Layer hits that the Player should not react on.
        if (coll.gameObject.layer == 8 || coll.gameObject.layer == 12 || coll.gameObject.layer == 18)
            return;
        else if (coll.gameObject.layer == 15)
        {
            // Pickups are on layer 15; the tag decides the effect, and unknown tags still give
            // points and are destroyed.
            switch (coll.gameObject.tag)
            {
                // Triggers depending on the colliding object.
                case "PickUpLife":
                    MainScript.instance.PlayerLifeUp();
                    break;
                case "PickUpShield":
                    // Returning early keeps the pickup in the scene for later, and gives no points
                    // or sound.
                    if (shieldReady)    // If a shield is already active, the player should not collide with the item.
                        return;

                    SetShieldReady();
                    break;
                case "PickUpSuperShot":
                    if (eyeCS.SuperShotReady)   // If the player already has a super shot, the player should not collide with the item.
                        return;

                    eyeCS.SetSuperShotActive();
                    break;
                default:
                    break;
            }

            // Reached for every layer 15 pickup that was not skipped above, including lives.
            HighscoreManagerScript.Instance.AddScoreItem(5);    // Adds 5 points to the players overall score for picked items.
            PlayPickupSound();                                  // Plays the sound for comfirmation of getting it.
            Destroy(coll.gameObject);                           // Destroys the colliding item.
            return;
        }
        else if (coll.tag == "Key")
        {
            // Calls the Function with enabeling the ability to open the exit door.
            GetKey(coll);
            return;
        }
        else if (coll.tag == "Exit")
        {
            // Checks if the rabbit has the key for entering the exit door.
            if (keyInInventory)
            {
                // Triggers the Wobbly transition for leaving the level and calls the Score Dialog with the information you won.
                ScreenWobbleScript.instance.SetIncreaseWobble();
                MainScript.instance.StartWobbleCourutine();
            }
            return;
        }

        // Any other trigger, such as a shot, is treated as an enemy hit.
        if (IsInvinsible)
        {
            // If True, nothing happence.
            return;
        }

        if (CheckForShieldHit())
        {
            return;
        }

        ////////////////// if both is not there, the player is hit by an enemy //////////////////

        MainScript.instance.PlayerGotHit();
        ResetInvTimer();
    }
    /// <summary>
    /// The result of beeing hit - starting the invinsibility of the player.
    /// </summary>
    public void ResetInvTimer()
    {
        // The timer restarts from zero on every hit, so the full invincibility window always
        // follows the latest hit.
        playerInvTimer = 0.0f;
        IsInvinsible = true;
    }
    #endregion onCollisionExit

    #region Public Functions
    /// <summary>
    /// A bool if the player has a shield to check if it should get disabled or not. The bool is used to define if the player should loose a leben or not.
    /// </summary>
    public bool CheckForShieldHit()
    {
        // If player has shield and it hasnt been used yet...
        if (shieldActive)
        {
            shieldActive = false;
            shield.SetActive(false);
            eyeCS.SetShield(false);
            // Starting at 1 instead of 0 leaves about 1 second of invincibility after a shield
            // hit, instead of about 2.
            playerInvTimer = 1.0f;
            IsInvinsible = true;
            return true;
        }

        return false;
    }
    /// <summary>
    /// A function for setting the shield ready. Triggers the UI rend to Right on the players screen.
    /// </summary>
    public void SetShieldReady()
    {
        shieldReady = true;
        shieldUI.SetActive(true);
    }
    /// <summary>
    /// Returns the current boost Activity. (Also used for Camera-Sway)
    /// </summary>
    public bool GetBoosting()
    {
        // Reports boosting only while the boost is really applied, not while the button is held
        // during cooldown.
        return boosting && !boostCD ? true : false;
    }
    /// <summary>
    /// Sets the key of the exit door active for the player and sets a visual representation to it's effector for getting the key.
    /// </summary>
    public void GetKey(Collider2D coll)
    {
        PlayKeySound();
        // The key becomes a child of the rabbit so it follows it; the collider is switched off so
        // it does not trigger again.
        coll.gameObject.transform.SetParent(this.gameObject.transform);
        coll.transform.position = keyPos.position;
        coll.transform.localRotation = keyPos.rotation;
        keyInInventory = true;
        coll.GetComponent<BoxCollider2D>().enabled = false;
    }


    public void BossFightSetStart()     // Starts the players end battle and stops the eyes battle.
    {
        gameStart = true;
    }
    public void BossFightSetOver()      // Ends the players end battle and restarts the eyes battle.
    {
        gameStart = false;
    }

    public void PlayPickupSound()
    {
        itemPickUpSound.Play();
    }
    public void PlayKeySound()
    {
        keySound.Play();
    }
    #endregion Public Functions
}
