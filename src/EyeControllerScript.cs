/*
 * Drives the second player's eye each physics step: it reads its own input axes, moves the eye on
 * a leash around its start position, steers a crosshair kept on screen, turns the eye toward it,
 * fires shots that build overheat, and runs a timed super beam and a direction-arrow ability with
 * a regenerating meter. FixedUpdate does nothing until both MainScript and the rabbit report the
 * game started. It then calls the helpers in a fixed order, so Shoot sees the overheat value
 * CheckSuperShot just pinned and SetEyeSprite shows the value Shoot left. Collisions and triggers
 * route damage and pickups to the rabbit, MainScript and the highscore manager, with invincibility
 * and shield hits decided by the rabbit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EyeControllerScript : MonoBehaviour {
	public List<Sprite> eyeSprites;
	public float speed;
    public float crosshairSpeed = 20f;
	public Transform crosshair;
	float maxCrosshairDist = 10f;
	public GameObject shotPrefab;
	public Transform eyePos;
	float shootCDTimer;
	public float maxEyeDistance = 3f;
	public float shootCDMax = 0.5f;
	public float pushBackForce;
	float overheatValue;
	public float overheatMAX = 5f;
	public float overheatAddperShot = 1f;
	public float overheatCollingOver1sec = 1.5f;
	/// <summary>
	/// Local position captured in Start; the leash in EvaluateEyeDistanceAndMove measures every
	/// step against it.
	/// </summary>
	Vector3 ancorPoint;
    Vector3 moveInput;
	Vector3 crosshairMoveInput;
    Rigidbody2D rigiB;
    SpriteRenderer spriteR;

    /// <summary>
    /// Set by SetGotHitAndDontFreakOut; while true the body stays kinematic until
    /// gotHitNORigiBTimer reaches gotHitMaxTimer (0.25 s).
    /// </summary>
    bool gotHitAndDontFreakOut;
    float gotHitMaxTimer = .25f;
    float gotHitNORigiBTimer;

    RabbitControllerScript rabbit;

    public GameObject arrow;
    bool showArrow;
    Transform nextArrowTarget;
    List<Transform> arrowTargets = new List<Transform>();
    SpriteRenderer arrowSR;
    float arrowFadingSpeed = 1f;
    /// <summary>
    /// Meter from 0 to arrowAbilityValueMax, drained while the arrow shows and refilled otherwise;
    /// EyeAbilitySlider mirrors it every step.
    /// </summary>
    float arrowAbilityValue;
    float arrowAbilityValueMax = 1f;
    public float arrowAbilityGenerationPerSec = 0.15f;
    public float arrowAbilityUsingPerSec = 0.5f;
    float arrowAbilityCD = 5f;
    /// <summary>
    /// Zero when the arrow may be used; set negative when the meter runs dry and counted back up to
    /// zero in seconds.
    /// </summary>
    float arrowAbilityCDTimer;

    public Slider EyeAbilitySlider;
    
    bool SuperShotActive;
    public bool SuperShotReady { get; private set; }
    /// <summary>
    /// Start value of superShotTimer; the beam lasts while the timer climbs from here to zero, two
    /// seconds.
    /// </summary>
    float superShotActiveTime = -2f;
    float superShotTimer;
    GameObject superShot;

    GameObject shield;
    bool shieldActive;

    GameObject superShotUI;

    public Image eyeImageShotCDImage;
    public Image eyeVisionCDImage;
    Animator EyeShotFeedback;
    Vector3 defaultScaleSuperShot;

    AudioSource playerShotSound;
    GameObject waitBubble;

    void Start() { 
		ancorPoint = gameObject.transform.localPosition;
		rigiB = gameObject.GetComponent<Rigidbody2D>();
		spriteR = gameObject.GetComponent<SpriteRenderer>();
        rabbit = FindObjectOfType<RabbitControllerScript>();
        arrowSR = arrow.GetComponent<SpriteRenderer>();

        superShot = gameObject.transform.FindChild("SuperShotContainer").gameObject.transform.GetChild(0).gameObject;
        superShot.SetActive(false);

        if (GameObject.FindGameObjectWithTag("Key") != null) {
            // Key is added first and Exit second, and ArrowHandler indexes them as 0 and 1. With
            // no Key-tagged object the list stays empty and ArrowHandler only updates the slider.
            arrowTargets.Add(GameObject.FindGameObjectWithTag("Key").transform);
            arrowTargets.Add(GameObject.FindGameObjectWithTag("Exit").transform);
        }
        
        // The arrow starts fully transparent and is faded in by ArrowHandler.
        arrowSR.color = new Color(arrowSR.color.r, arrowSR.color.g, arrowSR.color.b, 0f);

        shield = gameObject.transform.FindChild("EyeShield").gameObject;
        shield.SetActive(false);

        superShotUI = GameObject.Find("superShotUI");
        superShotUI.SetActive(false);

        EyeShotFeedback = gameObject.transform.FindChild("EyeShotFeedbackContainer").gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>();

        defaultScaleSuperShot = superShot.transform.parent.localScale;
        // The beam container starts squashed to a y-scale of 0.1; CheckSuperShot grows it from
        // there and restores this value afterwards.
        superShot.transform.parent.localScale = new Vector3(defaultScaleSuperShot.x, 0.1f);

        // Overrides the inspector value with the sensitivity stored on the persistent highscore
        // manager.
        crosshairSpeed = HighscoreManagerScript.Instance.crosshairSensibility;

        playerShotSound = gameObject.transform.FindChild("Sounds").FindChild("playerShotSound").GetComponent<AudioSource>();
        waitBubble = gameObject.transform.FindChild("speechBubble").gameObject;
        waitBubble.SetActive(false);
    }
	
	void FixedUpdate() {
		if(!MainScript.instance.gameStarted || !rabbit.gameStart) {
			return;
		}

		moveInput.x = Input.GetAxis("EyeHorizontal");
		moveInput.y = Input.GetAxis("EyeVertical");

		crosshairMoveInput.x = Input.GetAxis("CrosshairHorizontal");
		crosshairMoveInput.y = Input.GetAxis("CrosshairVertical"); 

        showArrow = Input.GetAxis("EyeArrow") > 0 ? true : false;

        // The super shot input only starts the beam when a pickup made it ready; readiness is
        // consumed here and the UI hint hidden.
        if (Input.GetAxis("EyeSuperShot") > 0) {
            if (SuperShotReady) {
                SuperShotActive = true;
                superShotTimer = superShotActiveTime;
                SuperShotReady = false;
                superShotUI.SetActive(false);
            }
        }
        CheckSuperShot();

        CheckShield();

        EvaluateEyeDistanceAndMove ();
		MoveCrosshair ();
		Look ();
		Shoot ();

		SetEyeSprite ();

        CheckForRigiBAfterColl();

        ArrowHandler();
    }

    /// <summary>
    /// Runs the beam while the timer is negative: starting at -2, the first second (timer below -1)
    /// grows the container's y-scale by 1.5 per second and the second second shrinks it again. Each
    /// step also pins overheat at its maximum, which blocks Shoot, and pushes the eye away from the
    /// crosshair. Once the timer reaches zero the beam is hidden and timer, flag and scale are
    /// reset.
    /// </summary>
    void CheckSuperShot() {
        if (SuperShotActive && superShotTimer < 0) {
            // Called from FixedUpdate, so Time.deltaTime here is the fixed time step.
            superShotTimer += Time.deltaTime;

            overheatValue = overheatMAX;
            superShot.SetActive(true);
            Vector3 dir = Vector3.Normalize(crosshair.position - eyePos.position);
            rigiB.AddForce(dir * -1 * pushBackForce / 10f * 100f);

            if(superShotTimer < -1f) {
                superShot.transform.parent.localScale = new Vector3(superShot.transform.parent.localScale.x, superShot.transform.parent.localScale.y + 1.5f * Time.deltaTime);
            } else if(superShotTimer > -1f) {
                superShot.transform.parent.localScale = new Vector3(superShot.transform.parent.localScale.x, superShot.transform.parent.localScale.y - 1.5f * Time.deltaTime);
            }

        } else if(SuperShotActive) {
            superShot.SetActive(false);
            superShotTimer = 0f;
            SuperShotActive = false;
            superShot.transform.parent.localScale = new Vector3(defaultScaleSuperShot.x, 0.1f);
        }
    }

    /// <summary>
    /// Copies the flag set by SetShield onto the shield object every step.
    /// </summary>
    void CheckShield() {
        if (shieldActive) {
            shield.SetActive(true);
        } else if (shield.activeInHierarchy) {
            shield.SetActive(false);
        }
    }

    /// <summary>
    /// While the arrow input is held, the meter holds at least one step's drain and no lockout
    /// runs, the meter drains by arrowAbilityUsingPerSec, the arrow fades in and points at the Key,
    /// or at the Exit once the rabbit holds the key. Otherwise the arrow fades out, the meter
    /// refills at arrowAbilityGenerationPerSec up to 1 and a lockout counts toward zero. With
    /// defaults a full meter lasts 2 s of use and refills from empty in about 6.7 s.
    /// </summary>
    void ArrowHandler() {
        EyeAbilitySlider.value = arrowAbilityValue;

        if (arrowTargets.Count <= 0) {
            return;
        }

        if (showArrow && arrowAbilityValue >= arrowAbilityUsingPerSec * Time.deltaTime && arrowAbilityCDTimer >= 0) {
            arrowAbilityValue -= arrowAbilityUsingPerSec * Time.deltaTime;
            if (arrowAbilityValue <= arrowAbilityUsingPerSec * Time.deltaTime) {
                // Running nearly dry starts a 5 s lockout: the timer goes negative, which closes
                // the branch above until the else branch counts it back to zero.
                arrowAbilityCDTimer -= arrowAbilityCD;
            }

            if (arrowSR.color.a < 1f) {
                arrowSR.color = new Color(arrowSR.color.r, arrowSR.color.g, arrowSR.color.b, arrowSR.color.a + arrowFadingSpeed * Time.deltaTime > 1f ? 1f : arrowSR.color.a + arrowFadingSpeed * Time.deltaTime);
            }

            nextArrowTarget = rabbit.keyInInventory ? arrowTargets[1] : arrowTargets[0];

            Vector2 distVec = nextArrowTarget.position - arrow.transform.position;
            float dirAngle = Mathf.Atan2(distVec.y, distVec.x) * Mathf.Rad2Deg;
            arrow.transform.rotation = Quaternion.AngleAxis(dirAngle, Vector3.forward);
        } else {
            if (arrowSR.color.a > 0) {
                arrowSR.color = new Color(arrowSR.color.r, arrowSR.color.g, arrowSR.color.b, arrowSR.color.a - arrowFadingSpeed * Time.deltaTime < 0f ? 0f : arrowSR.color.a - arrowFadingSpeed * Time.deltaTime);
            }

            arrowAbilityValue = arrowAbilityValue + arrowAbilityGenerationPerSec * Time.deltaTime >= arrowAbilityValueMax ? arrowAbilityValueMax : arrowAbilityValue + arrowAbilityGenerationPerSec * Time.deltaTime;
            // Counts a lockout back toward zero; any non-negative value is held at exactly zero.
            arrowAbilityCDTimer = arrowAbilityCDTimer < 0 ? arrowAbilityCDTimer + Time.deltaTime : 0f;
        }

        // Red shows the lockout on the vision icon.
        eyeVisionCDImage.color = arrowAbilityCDTimer < 0 ? Color.red : Color.white;
    }

	/// <summary>
	/// Inside maxEyeDistance the eye follows player input; beyond it input is ignored and a force
	/// proportional to the offset from the anchor is applied instead. Facing right the force is the
	/// negated offset; when the rabbit looks left the x component keeps the offset's sign and only
	/// y is negated. Example: offset (4, 1) gives force direction (-4, -1) facing right and (4, -1)
	/// facing left.
	/// </summary>
	void EvaluateEyeDistanceAndMove () {
        if(Vector3.Distance(gameObject.transform.localPosition, ancorPoint) > maxEyeDistance) {
            if (rabbit.lookDirLeft) {
                Vector2 directionalForce = (gameObject.transform.localPosition - ancorPoint) * speed * Time.deltaTime;
                directionalForce = new Vector2(directionalForce.x, directionalForce.y * -1f);
                rigiB.AddForce(directionalForce);
            } else {
                rigiB.AddForce((ancorPoint - gameObject.transform.localPosition) * speed * Time.deltaTime);
            }
        } else {
            rigiB.AddForce(moveInput * speed * Time.deltaTime);
        }

        // Beyond three times the leash, 9 units with the default 3, the speech bubble is shown.
        if(Vector3.Distance(gameObject.transform.localPosition, ancorPoint) > maxEyeDistance * 3) {
            waitBubble.SetActive(true);
        } else {
            waitBubble.SetActive(false);
        }
	}

	void MoveCrosshair () {
		// Normalizing the input makes any nonzero stick deflection move at full crosshairSpeed,
		// diagonals included.
		crosshair.localPosition += crosshairMoveInput.normalized * crosshairSpeed * Time.deltaTime;
		float crosshairDist = Vector2.Distance (crosshair.localPosition, gameObject.transform.localPosition);
		// Over the 10-unit limit both local coordinates are scaled by maxCrosshairDist /
		// crosshairDist; at a distance of 12.5 that factor is 0.8.
		if (crosshairDist > maxCrosshairDist) {
			float maxDistDiv = maxCrosshairDist / crosshairDist;
			crosshair.localPosition = new Vector3(crosshair.localPosition.x * maxDistDiv, crosshair.localPosition.y * maxDistDiv);
		}

		// kleiner als die größte zahl innerhalt des Bildes
		var crosshairScreenPoint = Camera.main.WorldToScreenPoint(crosshair.position);

		if (crosshairScreenPoint.x >= Camera.main.pixelWidth) {
			crosshairScreenPoint = new Vector3(Camera.main.pixelWidth, crosshairScreenPoint.y, crosshairScreenPoint.z);
		} else if (crosshairScreenPoint.x <= 0) {
			crosshairScreenPoint = new Vector3(0, crosshairScreenPoint.y, crosshairScreenPoint.z);
		}

		if (crosshairScreenPoint.y >= Camera.main.pixelHeight) {
			crosshairScreenPoint = new Vector3(crosshairScreenPoint.x, Camera.main.pixelHeight, crosshairScreenPoint.z);
		} else if (crosshairScreenPoint.y <= 0) {
			crosshairScreenPoint = new Vector3(crosshairScreenPoint.x, 0, crosshairScreenPoint.z);
		}

		// Clamping happens in pixels and is converted back at the same screen depth, so the
		// crosshair stays inside the camera view.
		crosshair.position = Camera.main.ScreenToWorldPoint(crosshairScreenPoint);
	}

	/// <summary>
	/// Rotates the eye about z so its local x axis points at the crosshair; Atan2 yields angles
	/// from -180 to 180 degrees.
	/// </summary>
	void Look() {
		Vector2 distVec = crosshair.position - gameObject.transform.position;
		float dirAngle = Mathf.Atan2(distVec.y, distVec.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.AngleAxis(dirAngle, Vector3.forward);

	}

	void Shoot() {
		// Fires only when the fire axis is pressed, the cooldown has elapsed and overheat is below
		// its maximum; every blocked or idle step falls to the else branch, which advances the
		// cooldown and cools down.
		if ((Input.GetAxisRaw("EyeFire") != 0) && shootCDTimer >= shootCDMax && overheatValue < overheatMAX) {
			shootCDTimer = 0;
            EyeShotFeedback.SetTrigger("shoot");
            playerShotSound.Play();

			GameObject shot = Instantiate(shotPrefab, eyePos.position, Quaternion.identity) as GameObject;
			
			Vector3 dir = Vector3.Normalize(crosshair.position - eyePos.position);
		    	
			shot.GetComponent<ShotMoveScript>().Dir = dir;

			// Recoil is an impulse opposite the shot direction.
			rigiB.AddForce(dir * -1 * pushBackForce / 10f, ForceMode2D.Impulse);

			overheatValue += overheatAddperShot;
			if (overheatValue > overheatMAX) {
				// Overshooting the maximum adds a quarter-maximum penalty: with defaults 4.5 + 1 =
				// 5.5 becomes 6.25, and cooling at 1.5 per second takes about 0.83 s to drop below
				// 5 before the next shot.
				overheatValue = overheatMAX + overheatMAX / 4;
				eyeImageShotCDImage.color = Color.red;
			}
        } else {
			shootCDTimer += Time.deltaTime;
			overheatValue -= overheatCollingOver1sec * Time.deltaTime;

			if (overheatValue <= 0) {
				overheatValue = 0;
			}
		}

		// Clears the red warning once cooled below the maximum.
		if (overheatValue < overheatMAX) {
			eyeImageShotCDImage.color = Color.white;
		}
	}

	/// <summary>
	/// Maps overheat to a sprite index. step is 100 divided by the sprite count in integer
	/// arithmetic; with 4 sprites step is 25, so 60 % gives (60 - 25) / 25 = 1, 100 % gives 3, and
	/// the 125 % overshoot gives 4, clamped to 3. Everything below 50 % shows sprite 0.
	/// </summary>
	void SetEyeSprite() {
		float eyePercentage = (overheatValue / overheatMAX) * 100f;
		float step = 100 / eyeSprites.Count;
		
		int currSprite = ((int)eyePercentage - (int)step) / (int)step;

		if (currSprite >= eyeSprites.Count) {
			currSprite = eyeSprites.Count - 1;
		} else if ( currSprite <= 0) {
			currSprite = 0;
		}

		spriteR.sprite = eyeSprites[currSprite];
    }

    /// <summary>
    /// Restores dynamic physics 0.25 s after SetGotHitAndDontFreakOut froze the body.
    /// </summary>
    void CheckForRigiBAfterColl() {
        if(gotHitAndDontFreakOut) {
            if (gotHitNORigiBTimer >= gotHitMaxTimer) {
                rigiB.isKinematic = false;
                gotHitAndDontFreakOut = false;
            } else {
                gotHitNORigiBTimer += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Layers 8 and 9 never cause damage here. Invincibility is checked before the rabbit's shield,
    /// so the shield check runs only when the rabbit is vulnerable; otherwise MainScript registers
    /// the hit and the rabbit's invincibility timer restarts.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll) {

		if (coll.gameObject.layer == 8 || coll.gameObject.layer == 9) {
			return;
		}

        if(CheckforInvinsibility()) {
            return;
        }

        if(rabbit.CheckForShieldHit()) {
            return;
        }

        MainScript.instance.PlayerGotHit();
		rabbit.ResetInvTimer();
	}

    void OnTriggerEnter2D(Collider2D coll) {
		if (coll.gameObject.layer == 8 || coll.gameObject.layer == 12 || coll.gameObject.layer == 18) {
			return;
		}

		// Keys go to the rabbit and exits are ignored before the pickup and damage checks.
		if (coll.tag == "Key") {
			rabbit.GetKey(coll);
			return;
		}

		if (coll.tag == "Exit") {
			return;
		}

        // Layer-15 triggers never damage. A shield or super shot pickup already held returns early
        // and stays in the scene; every other layer-15 trigger, unknown tags included, scores 5
        // and is destroyed.
        if(coll.gameObject.layer == 15) {
            switch (coll.gameObject.tag) {
                case ("PickUpLife"):
                    MainScript.instance.PlayerLifeUp();
                    break;
                case ("PickUpShield"):
                    if(rabbit.shieldReady) {
                        return;
                    }

                    rabbit.SetShieldReady();
                    break;
                case ("PickUpSuperShot"):
                    if (SuperShotReady) {
                        return;
                    }

                    SetSuperShotActive();
                    break;
            }

            HighscoreManagerScript.Instance.AddScoreItem(5);

            Destroy(coll.gameObject);
            rabbit.PlayPickupSound();
            return;
        }

        // Any remaining trigger follows the same damage path as a collision.
        if (CheckforInvinsibility()) {
            return;
        }

        if (rabbit.CheckForShieldHit()) {
			return;
        }


        MainScript.instance.PlayerGotHit();

		rabbit.ResetInvTimer();
	}

    bool CheckforInvinsibility() {
        return rabbit.IsInvinsible;
    }

    /// <summary>
    /// Freezes the eye as kinematic with zero velocity; CheckForRigiBAfterColl releases it after
    /// gotHitMaxTimer.
    /// </summary>
    public void SetGotHitAndDontFreakOut() {
        gotHitAndDontFreakOut = true;
        gotHitNORigiBTimer = 0f;

        rigiB.isKinematic = true;
        rigiB.velocity = Vector2.zero;
        rigiB.angularVelocity = 0f;
    }

    public void SetShield(bool _value) {
        shieldActive = _value;
    }

    /// <summary>
    /// Only makes the super shot ready and shows its UI; the beam starts when the player presses
    /// the super shot input.
    /// </summary>
    public void SetSuperShotActive() {
        SuperShotReady = true;
        superShotUI.SetActive(true);
    }

    /// <summary>
    /// Changes speed at runtime; Start reads the stored value only once.
    /// </summary>
    public void SetCrosshairSensibility(float _value) {
        crosshairSpeed = _value;
    }
}
