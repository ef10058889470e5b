/*
 * Runs a boss fight as a state machine that Update steps once per frame. The fight waits, then
 * plays a camera intro that scatters the equipment, then cycles idle, an aimed attack and a timed
 * teleport that ends in a rotating super attack. OnTriggerEnter2D is the only place hits are
 * counted: it chooses gotHit or plain invincibility, updates the life bar and switches to die when
 * lifes reaches zero. Timers held in fields carry progress between frames, and several of them are
 * reused by more than one state. Cleanup at the end of Update clears animator flags when their
 * state is left. As lifes drops, shots and teleports speed up, and at one third the enemy spawner
 * turns on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BossControllerScript : MonoBehaviour {
    /// <summary>
    /// gotHit and startTeleport each last a single frame. The teleport path always runs
    /// startTeleport, teleport, teleportFinished, then superAttack, and returns to idle.
    /// </summary>
    private enum bossStates{
        wait,
        start,
        idle,
        attack,
        gotHit,
        isInvinsible,
        startTeleport,
        teleport,
        teleportFinished,
        superAttack,
        die
    }
    /// <summary>
    /// Defaults to wait, the first enum value, so each fight begins with the wait delay.
    /// </summary>
    bossStates bState;
    /// <summary>
    /// Set by the interval timer in Update and consumed only in idle, so a teleport that falls due
    /// mid-attack waits until the attack ends.
    /// </summary>
    public bool teleportBool;


    /// <summary>
    /// Shared by the teleport and teleportFinished states. Each of them resets it to zero when it
    /// moves on.
    /// </summary>
    private float teleportDelayTimer;
    [TooltipAttribute("Animation lenght")]
    public float teleportDelay = 1.0f;
    [TooltipAttribute("Animation lenght")]
    public float teleportFinishedDelay = 1.4f;

    /// <summary>
    /// The teleport state redraws until it gets an index different from bossPos, so it relies on at
    /// least two entries.
    /// </summary>
    public List<Transform> TeleportPositions;

    public GameObject shotPrefab;
    public Transform shotPos;

    public Slider bossLifeBar;

    /// <summary>
    /// Integer division gives the speed-up thresholds: 60/3*2 = 40 and 60/3 = 20.
    /// </summary>
    int maxLifes = 60;

    int lifes;


    private GameObject player;

    float shootCDTimer;
    float shootCDMax = 0.5f;
    /// <summary>
    /// shootCDTimer counts toward either this value or shootCDMax, because both attacks share the
    /// one timer.
    /// </summary>
    float superShootCDMax = 0.3f;


    private SpriteRenderer spriteR;

    Animator animator;


    /// <summary>
    /// Index into TeleportPositions of the boss's current spot. It starts at 0.
    /// </summary>
    int bossPos;


    bool gotHit;
    /// <summary>
    /// While invincible, the sprite is toggled each time blinkTimer passes 0.1 s.
    /// </summary>
    float blinkTimer, blinkTimerMax = 0.1f;

    /// <summary>
    /// invinsibleTimer starts at invinsibleLenght and counts up to 0, so with -1 invincibility
    /// lasts about one second.
    /// </summary>
    float invinsibleTimer, invinsibleLenght = -1.0f;
    bool isInvinsible;

    float startAttackingTimer;
    float startAttackingAfter = 1.0f;

    float teleportAllTimer;
    /// <summary>
    /// Seconds between teleports. This drops to 6 once lifes is at two thirds or less.
    /// </summary>
    float teleportAllSec = 12;

    float superAttackTimer;
    /// <summary>
    /// The super attack turns the boss by (360/2)/3 = 60 degrees per second, so it sweeps a half
    /// turn over 3 s.
    /// </summary>
    float superAttackDuration = 3.0f;
    bool superAttackRotate;
    public Transform lookDir;
    public GameObject superShotPrefab;
    public List<Sprite> superShotSprites = new List<Sprite>();

    float attackTimer;
    float attackTimerMax = 4.0f;

	/// <summary>
	/// Counts up from -4 to 0, which is a 4 s delay. It is reset to -4 after wait so the start
	/// state can reuse it for its own 4 s intro.
	/// </summary>
	float waitTimer = -4;
	bool startOnce = true;


    Transform itemSpawnpoint;



    float spawnTimer;
    /// <summary>
    /// The spawnpoint must stay empty this many seconds, counted only while empty, before a new
    /// pickup appears.
    /// </summary>
    float spawnTimerMax = 30;
    List<GameObject> pickUpPrefabS = new List<GameObject>();

    float dieTimer;
    float dieTimerMax = 3.5f;

    GameObject nebulaEffects;


    public List<GameObject> equipment = new List<GameObject>();
    public GameObject enemySpawner;


    /// <summary>
    /// factor scales the random scatter impulse given to the equipment, and factorTorque scales its
    /// spin.
    /// </summary>
    float factor = 10.0f;
    float factorTorque = 20.0f;

    AudioSource deathSound;
    AudioSource hahahaSound;
    AudioSource pukeSound;
    AudioSource teleportSound;
    AudioSource bossShotSound;

    // Use this for initialization
    void Start () {

        animator = this.gameObject.GetComponent<Animator>();

        player = FindObjectOfType<RabbitControllerScript>().gameObject;

        spriteR = this.gameObject.GetComponent<SpriteRenderer>();

		lifes = maxLifes;
		CameraControllerScript.Instance.SetFieldOfViewInstant(100);

        // Pickups are parented under this sibling, so its childCount tells Update whether a pickup
        // is still waiting.
        itemSpawnpoint = gameObject.transform.parent.FindChild("ItemSpawnpoint");

        // Only the first two entries can be spawned, matching Random.Range(0, 2) in Update.
        pickUpPrefabS.Add(MainScript.instance.pickUpsList[0]);
        pickUpPrefabS.Add(MainScript.instance.pickUpsList[1]);


        // The nebula effect is shown only from startTeleport until the boss arrives at the new
        // position.
        nebulaEffects = gameObject.transform.FindChild("nebulaEffectsContainer").gameObject;
        nebulaEffects.SetActive(false);

        // Equipment stays hidden until the start state frees it and flings it away.
        foreach (var item in equipment) {
            item.SetActive(false);
        }

        // The spawner stays off until lifes is at one third or less.
        enemySpawner.SetActive(false);

        deathSound = transform.FindChild("Sounds").FindChild("deathSound").GetComponent<AudioSource>();
        hahahaSound = transform.FindChild("Sounds").FindChild("hahahaSound").GetComponent<AudioSource>();
        pukeSound = transform.FindChild("Sounds").FindChild("pukeSound").GetComponent<AudioSource>();
        teleportSound = transform.FindChild("Sounds").FindChild("teleportSound").GetComponent<AudioSource>();
        bossShotSound = transform.FindChild("Sounds").FindChild("bossShotSound").GetComponent<AudioSource>();


    }


	// Update is called once per frame
	void Update () {

        //Speed up Boss!!
        if (lifes <= maxLifes/3*2)
        {
            // With maxLifes 60, lifes 40 down to 21 takes the else branch. Lifes 20 and below also
            // activate the spawner. Both branches set the same faster values again each frame.
            if (lifes <= maxLifes/3)
            {
                superShootCDMax = 0.2f;
                shootCDMax = 0.35f;
                teleportAllSec = 6;

                enemySpawner.SetActive(true);
            }
            else
            {
                superShootCDMax = 0.2f;
                shootCDMax = 0.35f;
                teleportAllSec = 6;
            }
        }


        // Pickup spawning and the teleport interval only run once the intro is over.
        if (bState != bossStates.start && bState != bossStates.wait){
            if (itemSpawnpoint.childCount < 1) {
                if (spawnTimer >= spawnTimerMax) {

                    // Random.Range with ints excludes the upper bound, so this picks index 0 or 1.
                    GameObject pickUp = (GameObject)Instantiate(pickUpPrefabS[Random.Range(0,2)], itemSpawnpoint.position, Quaternion.identity);

                    pickUp.transform.parent = itemSpawnpoint;


                    // The timer restarts only at spawn. After the pickup is taken, it counts up
                    // from 0 again.
                    spawnTimer = 0;

                }
                else {
                    spawnTimer += Time.deltaTime;
                }
            }
            // The interval clock is paused during the teleport sequence, so the next teleport is
            // measured from the time the sequence ends.
            if (bState != bossStates.startTeleport && bState != bossStates.teleport && bState != bossStates.teleportFinished) {
                if (teleportAllTimer >= teleportAllSec) {
                    teleportAllTimer = 0;
                    teleportBool = true;
                }
                else {
                    teleportAllTimer += Time.deltaTime;
                }
            }


            if (bState == bossStates.attack) {
                //aimings shot
                Vector2 direction = player.transform.position - this.gameObject.transform.position;
                // Atan2 returns radians measured from +x. For example, a player straight above
                // gives 90, which rotates the boss to face them.
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
            }
        }

        switch (bState) {
            case bossStates.wait:
				// After 4 s of wait, the fight moves to start with the timer reset for the intro.
				if (waitTimer >= 0){
					waitTimer = -4;
					bState = bossStates.start;
				}
				else{
					waitTimer += Time.deltaTime;
				}
                break;
            case bossStates.start:



				// The first frame of start points the camera at the boss, zooms in to 60 (clamped
				// by SetCameraZoom) and schedules the laugh. Later frames count waitTimer through
				// another 4 s.
				if (startOnce){
					CameraControllerScript.Instance.ChangeTarget(this.gameObject.transform);
					CameraControllerScript.Instance.SetCameraMoveSpeed(1.0f);
					CameraControllerScript.Instance.SetCameraZoomSpeed(30);
					
					CameraControllerScript.Instance.SetCameraZoom(60, CameraControllerScript.cameraState.zoomIn);


					startOnce = false;

                    StartCoroutine(PlayHahahaSound(2.3f));

				}	
				else if (waitTimer >= 0){
					
					waitTimer = -4;

					CameraControllerScript.Instance.ChangeTarget(player.transform);
					CameraControllerScript.Instance.SetCameraZoomSpeed(20);
				
					CameraControllerScript.Instance.SetCameraZoom(120, CameraControllerScript.cameraState.zoomOut);


                    // Each item is detached from the boss and flung. (Random.Range(1,100)-50)/100
                    // gives -0.49 to 0.49 per axis, times factor 10, so up to about 4.9. Torque is
                    // (51..199)-125, which is -74 to 74, times 20.
                    foreach (var item in equipment) {
                        item.SetActive(true);
                        item.transform.parent = null;
                        // Keeps only the item's z angle.
                        item.transform.rotation = Quaternion.Euler(0,0, item.transform.eulerAngles.z);
                        item.GetComponent<Rigidbody2D>().AddForce( new Vector2(((Random.Range(1, 100) - 50) / 100.0f) , ((Random.Range(1, 100) - 50) /100.0f) ) * factor, ForceMode2D.Impulse);
                        item.GetComponent<Rigidbody2D>().AddTorque((Random.Range(51, 200) - 125) * factorTorque);
                    }
            

					bState = bossStates.idle;
                    // The player script is told the fight has started 3 s after the intro ends.
                    StartCoroutine(StartBossFight(3));


                    // Filling the interval timer makes the next Update set teleportBool, so the
                    // first move after the intro is a teleport followed by a super attack.
                    teleportAllTimer = teleportAllSec;

					animator.SetTrigger("started");

				}
				else{
					waitTimer += Time.deltaTime;

				}
                break;
            case bossStates.idle:

                // A pending teleport takes priority. Otherwise the boss idles startAttackingAfter
                // seconds, then attacks.
                if (teleportBool) {
                    bState = bossStates.startTeleport;

                    teleportBool = false;
                }
                else if (startAttackingTimer >= startAttackingAfter) {
                    startAttackingTimer = 0;
                    bState = bossStates.attack;


                }
                else {
                    startAttackingTimer += Time.deltaTime;
                }
                break;
            case bossStates.attack:

                animator.SetBool("isAttacking", true);
                Attack();

                // The boss attacks for attackTimerMax = 4 s. With a 0.5 s cooldown that is about 8
                // aimed shots.
                if (attackTimer >= attackTimerMax){
                    attackTimer = 0;
                    bState = bossStates.idle;
                }
                else{
                    attackTimer += Time.deltaTime;

                }


                break;
            case bossStates.gotHit:
                // OnTriggerEnter2D only enters gotHit outside the teleport and super-attack
                // states. The invincibility window starts here, one frame after the hit.
                isInvinsible = true;
                invinsibleTimer = invinsibleLenght;
                if (bState == bossStates.startTeleport || bState == bossStates.teleport || bState == bossStates.teleportFinished) {
                     
                    break;
                }
                animator.SetBool("gotHit", true);




                // The state returns to idle at once. The coroutine clears the animator's gotHit
                // flag after 1.4 s.
                StartCoroutine(PlayHitAnim(1.4f));


                bState = bossStates.idle;
                break;
            case bossStates.startTeleport:
                animator.SetBool("isTeleporting", true);

                // Clears a running hit animation so it does not overlap the teleport.
                if (animator.GetBool("gotHit")) {
                    animator.SetBool("gotHit", false);
                }




                nebulaEffects.SetActive(true);

                // This state lasts one frame. It starts the delay timer, and teleport then waits
                // for teleportDelay.
                teleportDelayTimer += Time.deltaTime;
                bState = bossStates.teleport;
                break;
            case bossStates.teleport:

                if (teleportDelayTimer >= teleportDelay) {
                    teleportDelayTimer = 0;
                    // With no positions, the code logs and returns out of Update for this frame.
                    // That skips the end-of-frame cleanup and HandleInvisibility, and the timer
                    // was already reset to 0.
                    if (TeleportPositions.Count == 0) {
                        Debug.Log("Error");
                        return;
                    }

                    int tempBossPos = bossPos;

                    // Redraws until the index differs from the current one, so the boss never
                    // reappears where it stood.
                    while (tempBossPos == bossPos){
                        tempBossPos = Random.Range(0, TeleportPositions.Count);
                    }

                    bossPos = tempBossPos;

                    gameObject.transform.position = TeleportPositions[(bossPos)].position;

                    animator.SetBool("isTeleporting", false);
                    animator.SetBool("teleportFinished", true);

                    bState = bossStates.teleportFinished;


                    nebulaEffects.SetActive(false);

                    teleportSound.Play();

                    // Starts the timer above zero; teleportFinished then waits teleportFinishedDelay.
                    teleportDelayTimer += Time.deltaTime;
                }
                else {
                    teleportDelayTimer += Time.deltaTime;
                }


                break;

            case bossStates.teleportFinished:
                // After teleportFinishedDelay, the state moves on to superAttack.
                // superAttackRotate makes its first frame a setup frame.
                if (teleportDelayTimer >= teleportFinishedDelay) {
                    teleportDelayTimer = 0;
                    animator.SetBool("teleportFinished", false);

                    bState = bossStates.superAttack;

                    superAttackRotate = true;

                    pukeSound.Play();

                }
                else {
                    teleportDelayTimer += Time.deltaTime;

                }

                break;

            case bossStates.superAttack:
                if (superAttackRotate) {

                    animator.SetBool("isSuperAttacking", true);

                    superAttackRotate = false;

                    Vector3 playerDir = player.transform.position - gameObject.transform.position;

                    Quaternion targetR = Quaternion.identity;

                    // Snaps to a diagonal by the player's quadrant; for example, a player
                    // down-left gives -45. If the player is exactly on either axis, no branch
                    // matches and the rotation stays identity.
                    if (playerDir.x < 0 && playerDir.y < 0)
                    {
                        targetR = Quaternion.Euler(0f, 0f, -45f);
                    }
                    else if (playerDir.x < 0 && playerDir.y > 0)
                    {
                        targetR = Quaternion.Euler(0f, 0f, 225f);
                    }
                    else if (playerDir.x > 0 && playerDir.y < 0)
                    {
                        targetR = Quaternion.Euler(0f, 0f, 45f);
                    }
                    else if (playerDir.x > 0 && playerDir.y > 0)
                    {
                        targetR = Quaternion.Euler(0f, 0f, 135f);
                    }

                    transform.localRotation = targetR;

                }
                else {
                    // Each later frame fires on the super cooldown and turns the boss. After
                    // superAttackDuration, the state goes back to idle.
                    SuperAttack();
                    superAttackTimer += Time.deltaTime;

                    transform.localEulerAngles = new Vector3(0,0, transform.localEulerAngles.z + (360 / 2) / superAttackDuration * Time.deltaTime) ;

                    if (superAttackTimer >= superAttackDuration) {
                        superAttackTimer = 0;
                        bState = bossStates.idle;

                        animator.SetBool("isSuperAttacking", false);
                    }
                }

                break;

            case bossStates.die:
                // After 3.5 s of dying, the code spawns a 5x explosion and a random comic text,
                // starts the wobble, adds 1000 score and destroys the boss.
                if (dieTimer >= dieTimerMax) {
                    dieTimer = 0;

                    GameObject boom = (GameObject)Instantiate(MainScript.instance.explosionPrefab, gameObject.transform.position, Quaternion.identity);
                    boom.transform.localScale *= 5.0f;

                    Instantiate(MainScript.instance.comicTexteParticlePrefab[Random.Range(0, MainScript.instance.comicTexteParticlePrefab.Count)], gameObject.transform.position, Quaternion.identity);

                    ScreenWobbleScript.instance.SetIncreaseWobble();
                    MainScript.instance.StartWobbleCourutine();

                    HighscoreManagerScript.Instance.AddScore(1000,gameObject.transform.position);

                    Destroy(this.gameObject);
                   
                }
                else {
                    dieTimer += Time.deltaTime;
                }
                break;
        }

        // Leaving attack clears the animator flag and resets the shared shot cooldown, so the next
        // attack waits a full cooldown.
        if (bState != bossStates.attack) {
            if (animator.GetBool("isAttacking")) {
                animator.SetBool("isAttacking", false);
                shootCDTimer = 0;
            }
            // The super-attack flag is cleared whenever the boss is no longer in superAttack, by
            // whatever path it left.
            if (animator.GetBool("isSuperAttacking") && bState != bossStates.superAttack) {
                superAttackTimer = 0;
                animator.SetBool("isSuperAttacking",false);
            }
            
        }



        // Runs after the switch every frame, so blinking continues in every state.
        HandleInvisibility();

    }


    void HandleInvisibility(){
        if (isInvinsible){
            // Toggles sprite visibility every blinkTimerMax seconds to make the boss blink.
            if (blinkTimer >= blinkTimerMax){
                blinkTimer = 0;
                spriteR.enabled = !spriteR.enabled;
            }
            else{
                blinkTimer += Time.deltaTime;
            }
            
            // When the window runs out the sprite is forced visible, so the blink can never leave
            // the boss hidden.
            if (invinsibleTimer >= 0){
                spriteR.enabled =  true;
                invinsibleTimer = 0;
                isInvinsible = false;
            }
            else{
                invinsibleTimer += Time.deltaTime;
            }
            
        }
    
    
    }



    IEnumerator PlayHitAnim(float _time){

        yield return new WaitForSeconds(_time);

        animator.SetBool("gotHit", false);



    }




    void Attack(){
        // The cooldown only grows on frames that do not fire, so each shot cycle takes slightly
        // more than shootCDMax.
        if (shootCDTimer >= shootCDMax){

            bossShotSound.Play();


            shootCDTimer = 0;
            GameObject temp = (GameObject)Instantiate(shotPrefab, shotPos.position, Quaternion.identity);
            // The direction is the normalized vector to the player at the moment of firing. Shots
            // do not home in.
            temp.GetComponent<ShotMoveScript>().Dir = Vector3.Normalize(player.transform.position - this.gameObject.transform.position);
        }
        else{
            
            shootCDTimer += Time.deltaTime;
            
        }
    }




    void SuperAttack() {
        if (shootCDTimer >= superShootCDMax) {
        
            shootCDTimer = 0;
            GameObject temp = (GameObject)Instantiate(superShotPrefab, shotPos.position, Quaternion.identity);
            // Super shots aim at lookDir rather than the player. They get a random sprite and a
            // spin torque of 0 to 990.
            temp.GetComponent<ShotMoveScript>().Dir = Vector3.Normalize(lookDir.position - this.gameObject.transform.position);

            // Random.Range with ints excludes the upper bound, so every sprite in the list can be
            // picked.
            temp.GetComponent<SpriteRenderer>().sprite = superShotSprites[Random.Range(0, superShotSprites.Count)];

            temp.GetComponent<Rigidbody2D>().AddTorque(Random.Range(0, 100) * 10);

        }
        else {

            shootCDTimer += Time.deltaTime;

        }
    }




    private void OnTriggerEnter2D(Collider2D coll){
        // Guards run in order: invincible, layer 9 or 10, already dying. Any of these ignores the
        // contact with no damage.
        if (isInvinsible){
             return;
         }
        if (coll.gameObject.layer == 9 || coll.gameObject.layer == 10){
             return;
         }
         if (bState == bossStates.die){
             return;
        }

        // During the teleport sequence or a super attack, the state is not interrupted. The hit
        // still costs a life and starts invincibility directly.
        if (bState != bossStates.startTeleport && bState != bossStates.teleport && bState != bossStates.teleportFinished && bState != bossStates.superAttack) {
            bState = bossStates.gotHit;
        }
        else {
            isInvinsible = true;
            invinsibleTimer = invinsibleLenght;
        }
        lifes--;
        // The bar shows the fraction of life left. For example, 30 of 60 lifes sets value to 0.5.
        bossLifeBar.value = 1 / (float)maxLifes * lifes;

        if (lifes > 0) {
           GameObject boom = (GameObject)Instantiate(MainScript.instance.explosionPrefab, gameObject.transform.position, Quaternion.identity);
          SoundManagerScript.Instance.AddSound(boom.GetComponent<AudioSource>());

        }
        else {
            // The killing hit hides an image in the bar, switches to die, tells the player script
            // the fight is over, zooms the camera onto the boss and plays the death sound after 1
            // s.
            GameObject boom = (GameObject)Instantiate(MainScript.instance.explosionPrefab, gameObject.transform.position, Quaternion.identity);
            SoundManagerScript.Instance.AddSound(boom.GetComponent<AudioSource>());
            bossLifeBar.transform.GetChild(1).GetChild(0).GetComponent<Image>().enabled = false;
            bState = bossStates.die;
            player.GetComponent<RabbitControllerScript>().BossFightSetOver();

            CameraControllerScript.Instance.ChangeTarget(this.gameObject.transform);

            CameraControllerScript.Instance.SetCameraZoom(60, CameraControllerScript.cameraState.zoomIn);
            CameraControllerScript.Instance.SetCameraZoomSpeed(30);


            animator.SetBool("isDying", true);


            StartCoroutine(PlayDeathSound(1));
        }


    }

    /// <summary>
    /// Waits, then tells the player's controller that the boss fight has begun.
    /// </summary>
    IEnumerator StartBossFight(float _time) {
        yield return new WaitForSeconds(_time);

        player.GetComponent<RabbitControllerScript>().BossFightSetStart();
    
    }


    IEnumerator PlayDeathSound(float _delay) {
        yield return new WaitForSeconds(_delay);

        deathSound.Play();

    }

    IEnumerator PlayHahahaSound(float _delay) {
        yield return new WaitForSeconds(_delay);

        hahahaSound.Play();

    }



}
