/*
 * Runs one level. It handles the countdown timer, lives, pausing, short hit-stops and a state
 * machine in `Update`. That machine fades in from black into play. On defeat (out of lives or out
 * of time), it fades in a bright overlay and a shrinking planet image, plays the planet explosion
 * with a flash, then shows the game-over panel. On completion it adds a time bonus and shows the
 * highscore panel; `LoadBoss` instead fades to black and loads the "boss" scene. `GameState.Max`
 * is the final idle state where the machine stops. Other scripts reach it through the static
 * `instance`. The pause toggle and the hit-stop both write `Time.timeScale`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Game-over and level-complete both end in `GameState.Max`, after which `Update` only handles the
/// timer and pause input.
/// </summary>
public class MainScript : MonoBehaviour
{
    public GameObject explosionPrefab;
    public List<GameObject> comicTexteParticlePrefab;
    public Text UITimerText;
    public List<Image> LifePanel;
    public Slider RabbitBoostSlider;
    private float startTime;
    /// <summary>
    /// Remaining level time in seconds, counted down while `gameStarted` is true. `startTime` keeps
    /// the starting value for the blink threshold.
    /// </summary>
    public float timerInS = 500;
    private float UIRefreshRateTimer;
    /// <summary>
    /// The timer text is rewritten at most every 0.5 s instead of every frame.
    /// </summary>
    private float UIRefreshRate = 0.5f;
    public GameObject explosion;
    public GameObject PausePanel;
    public GameObject HUD;
    public bool gameStarted;
    /// <summary>
    /// `pauseButtonPressed` stays true while the pause axis is held, so one press toggles pause
    /// only once.
    /// </summary>
    private bool gamePaused, pauseButtonPressed;
    public Image blackScreen;
    private bool gameoverReady1, gameoverReady2;

    /// <summary>
    /// The order matters: `StartGame` advances with `CurrentGameState++`, so `InGame` must directly
    /// follow it.
    /// </summary>
    public enum GameState
    {
        Menu,
        StartGame,
        InGame,
        ScreenFading,
        Explosion,
        GameOver,
        LevelComplete,
        LoadBoss,
        Max
    };

    public bool GamePaused
    {
        get { return gamePaused; }
    }

    /// <summary>
    /// Meant to match `LifePanel.Count`; `Awake` logs "lifes error" if it does not. `PlayerLifeUp`
    /// also caps lives at 4.
    /// </summary>
    private int playerLifes = 4;
    public int PlayerLifes
    {
        get { return playerLifes; }
        set
        {
            playerLifes = value;
        }
    }

    public float timeBonus { get; private set; }

    public GameObject GameOverPanel;

    private int startPlayerLifes;

    public static MainScript instance;

    public GameState CurrentGameState;

    private float animLength;
    public Image brightImage;
    public Image brightImageExplosion;
    public float alphaBlendSpeedBright;

    /// <summary>
    /// Alpha change per second for the black screen. The fade-in speeds it up, and the boss fade
    /// reuses whatever value it reached.
    /// </summary>
    private float fadingSpeed = 0.33f;

    public Image planetImage;
    public float alphaBlendSpeedPlanet;

    public float zoomSpeed = 1;
    public GameObject planetExplosion;
    public Image planetImageCrater;
    /// <summary>
    /// Direction of the explosion flash: true while brightening, set false once alpha reaches 0.8.
    /// </summary>
    private bool lighter = true;

    public GameObject endScreenPanel;
    private EventSystem events;
    private Text endScreenText;
    private Image endScreenBG;
    private Button playButton;
    private Button exitButton;

    public GameObject retryButtonGameOver;
    public GameObject continueButtonPausePanel;

    private bool timerRanOut;

    private HighscorePanelScript hps;
    public GameObject highscorePanel;

    public Text rabbitNameUIText;
    public Text eyeNameUIText;
    public Text highscoreUIText;
    private float timerBlink;
    private float timerBlinkMax = 0.5f;

    public Animator highscoreAnimator { get; private set; }

    private Slider crosshairslider;
    private EyeControllerScript ecs;

    public Button nextlvlButton;
    public GameObject splatterPrefab;
    public GameObject doubleKillParticleSystem;
    public GameObject trippleKillParticleSystem;

    public List<GameObject> pickUpsList = new List<GameObject>();
    /// <summary>
    /// Percent chance that a defeated enemy drops a pickup.
    /// </summary>
    private float dropPercent = 10;

    private AudioSource timerAudio;
    private bool timerCritical;
    private AudioSource levelComplete;

    /// <summary>
    /// Only the first instance is stored in `instance`. Play starts from `StartGame` with normal
    /// time scale.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        if (LifePanel.Count != playerLifes) Debug.Log("lifes error");
        startPlayerLifes = playerLifes;

        CurrentGameState = GameState.StartGame;
        Time.timeScale = 1;

        HUD.SetActive(true);

        // The end-screen panel's children are expected in the order background, text, exit button,
        // play button. A failure is swallowed and leaves these fields null.
        try
        {
            endScreenBG = endScreenPanel.transform.GetChild(0).gameObject.GetComponent<Image>();
            endScreenText = endScreenPanel.transform.GetChild(1).gameObject.GetComponent<Text>();
            exitButton = endScreenPanel.transform.GetChild(2).gameObject.GetComponent<Button>();
            playButton = endScreenPanel.transform.GetChild(3).gameObject.GetComponent<Button>();
        }
        catch (System.Exception)
        {
        }

        events = FindObjectOfType<EventSystem>();

        // The explosion object is activated before its Animator's state length is read.
        // `StartGame` hides it again on the first frame.
        planetExplosion.SetActive(true);
        animLength = planetExplosion.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
        highscorePanel.SetActive(false);
        highscoreAnimator = highscoreUIText.GetComponent<Animator>();

        // Both sounds are looked up by name under this object's first child.
        timerAudio = gameObject.transform.GetChild(0).Find("lowTimerSound").GetComponent<AudioSource>();
        levelComplete = gameObject.transform.GetChild(0).Find("levelCompleteSound").GetComponent<AudioSource>();
    }

    void Start()
    {
        rabbitNameUIText.text = HighscoreManagerScript.Instance.RabbitNamePlayer1;
        eyeNameUIText.text = HighscoreManagerScript.Instance.EyeNamePlayer2;
        highscoreUIText.text = string.Empty + HighscoreManagerScript.Instance.CurrentTeamScore;

        // The starting timer value, used later for the one-third blink threshold.
        startTime = timerInS;

        ecs = FindObjectOfType<EyeControllerScript>();

		// The pause panel is shown briefly because `GameObject.Find` only returns active objects,
		// and the crosshair slider is found under it.
		PausePanel.SetActive(true);

        crosshairslider = GameObject.Find("CrosshairSlider").GetComponent<Slider>();
        crosshairslider.value = HighscoreManagerScript.Instance.crosshairSensibility;
        PausePanel.SetActive(false);
    }

    private float deltaTime = 0.0f;

    void Update()
    {
        // Exponential smoothing: each frame the value moves 10% of the way toward the current
        // frame time.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

        // Edge detection: releasing the axis rearms it, and a positive value toggles pause only on
        // the first frame of a press.
        if (Input.GetAxisRaw("Pause") == 0)
        {
            pauseButtonPressed = false;
        }
        else if (Input.GetAxisRaw("Pause") > 0 && !pauseButtonPressed)
        {
            pauseButtonPressed = true;
            gamePaused = !gamePaused;
            Cursor.visible = true;
            CheckForGamePaused();
        }
        // Runs every frame, so a pending hit-stop keeps `timeScale` at 0 until its timer expires.
        CollisionPause();

        if (gameStarted)
        {
            // `timerRanOut` makes expiry act once, and the timer stops decreasing after that.
            if (timerInS <= 0 && !timerRanOut)
            {
                // Like PlayerGotHit, the defeat starts only from InGame.
                if (CurrentGameState == GameState.InGame)
                    CurrentGameState = GameState.ScreenFading;
                timerRanOut = true;
            }
            else if (!timerRanOut)
            {
                timerInS -= Time.deltaTime;
            }

            // The low-time sound starts once when under 23 s remain, unless the level has already
            // ended.
            if (timerInS < 23 && !timerCritical && CurrentGameState != GameState.Max)
            {
                timerAudio.Play();
                timerCritical = true;
            }

            // Below a third of the starting time the timer text blinks, swapping white and red
            // about every 0.5 s. With the default 500 s start, blinking begins below about 166.7
            // s.
            if (startTime / 3 > timerInS)
            {
                if(timerBlink > timerBlinkMax)
                {
                    timerBlink = 0;
                    UITimerText.color = (UITimerText.color == Color.white) ? Color.red : Color.white;
                }
                else
                {
                    timerBlink += Time.deltaTime;
                }
            }

            if (UIRefreshRateTimer >= UIRefreshRate)
            {
                SetTimerInUI();
                UIRefreshRateTimer = 0;
            }
            else
            {
                UIRefreshRateTimer += Time.deltaTime;
            }
        }

        switch (CurrentGameState)
        {
            case GameState.Menu:
                break;
            case GameState.StartGame:
                planetExplosion.SetActive(false);

                SetMouseCursorActive(false);

                // Alpha drops by `fadingSpeed` per second. Once alpha is 0.66 or lower, the speed
                // grows 5% each frame up to 1. For example, 0.33 becomes 0.3465, then about 0.364.
                if (blackScreen.color.a > 0)
                {
                    blackScreen.color = new Color(blackScreen.color.r, blackScreen.color.g, blackScreen.color.b, blackScreen.color.a - fadingSpeed * Time.deltaTime);
                    fadingSpeed = blackScreen.color.a > 0.66f ? fadingSpeed : fadingSpeed * 1.05f > 1 ? 1 : fadingSpeed * 1.05f;
                }
                else if (blackScreen.color.a <= 0)
                {
                    // When fully transparent, the camera zooms out, the black screen is disabled
                    // and the timer starts. The increment moves the state to `InGame`.
                    CameraControllerScript.Instance.SetCameraZoom(120, CameraControllerScript.cameraState.zoomOut);
                    CameraControllerScript.Instance.SetCameraZoomSpeed(30);

                    blackScreen.color = new Color(blackScreen.color.r, blackScreen.color.g, blackScreen.color.b, blackScreen.color.a);
                    blackScreen.enabled = false;
                    gameStarted = true;
                    CurrentGameState++;
                }
                break;

            case GameState.InGame:
                break;
            // The bright overlay fades in fully before the planet image starts fading in. The
            // planet image shrinks at `zoomSpeed` per second in parallel. The move to `Explosion`
            // depends only on the scale reaching 1, not on alpha.
            case GameState.ScreenFading:
                HUD.SetActive(false);

                if (brightImage.color.a < 1)
                {
                    brightImage.color = new Color(brightImage.color.r, brightImage.color.g, brightImage.color.b, brightImage.color.a + alphaBlendSpeedBright * Time.deltaTime);
                }
                else
                {
                    brightImage.color = new Color(brightImage.color.r, brightImage.color.g, brightImage.color.b, 1);
                    if (planetImage.color.a < 1)
                    {
                        planetImage.color = new Color(planetImage.color.r, planetImage.color.g, planetImage.color.b, planetImage.color.a + alphaBlendSpeedPlanet * Time.deltaTime);
                    }
                    else
                    {
                        planetImage.color = new Color(planetImage.color.r, planetImage.color.g, planetImage.color.b, 1);
                    }
                }
                if (planetImage.rectTransform.localScale.x > 1)
                {
                    planetImage.rectTransform.localScale = new Vector3(planetImage.rectTransform.localScale.x - zoomSpeed * Time.deltaTime, planetImage.rectTransform.localScale.y - zoomSpeed * Time.deltaTime, 1);
                }
                else if (planetImage.rectTransform.localScale.x <= 1)
                {
                    planetImage.rectTransform.localScale = new Vector3(1, 1, 1);
                    CurrentGameState = GameState.Explosion;
                }
                break;

            // This state lasts a single frame, so the explosion coroutine is started exactly once.
            case GameState.Explosion:
                planetExplosion.SetActive(true);
                StartCoroutine(PlanetExplosion(animLength));
                CurrentGameState = GameState.GameOver;

                break;

            // The flash rises at 1/(`animLength`/2) alpha per second until it reaches 0.8, then
            // falls at the same rate. For example, with `animLength` 2 that is 1 per second: about
            // 0.8 s up and 0.8 s down. When it reaches 0, the game-over panel appears with retry
            // selected.
            case GameState.GameOver:

                if (brightImageExplosion.color.a >= 0.8f)
                {
                    lighter = false;
                }

                if (lighter)
                {
                    brightImageExplosion.color = new Color(brightImageExplosion.color.r, brightImageExplosion.color.g, brightImageExplosion.color.b, brightImageExplosion.color.a + 1 / (animLength / 2) * Time.deltaTime);
                }
                else
                {
                    brightImageExplosion.color = new Color(brightImageExplosion.color.r, brightImageExplosion.color.g, brightImageExplosion.color.b, brightImageExplosion.color.a - (1 / (animLength / 2)) * Time.deltaTime);
                    if (brightImageExplosion.color.a <= 0)
                    {
                        GameOverPanel.SetActive(true);
                        Cursor.visible = true;

                        events.SetSelectedGameObject(retryButtonGameOver);
                        CurrentGameState = GameState.Max;
                    }
                }

                break;

            // Runs once, since it ends in `Max`. The bonus is whole remaining seconds times two,
            // with a negative timer treated as 0. For example, 37.9 s gives 37 × 2 = 74.
            case GameState.LevelComplete:
                float seconds = (timerInS <= 0) ? 0 : timerInS;
                HighscoreManagerScript.Instance.AddScoreItem((int)seconds * 2);
                timeBonus = (int)seconds * 2;

                HUD.SetActive(false);
                Cursor.visible = true;
                highscorePanel.SetActive(true);
                hps = FindObjectOfType<HighscorePanelScript>();
                hps.GetAllHighscoreDataAndDisplayIt();
                events.SetSelectedGameObject(nextlvlButton.gameObject);
                levelComplete.Play();
                CurrentGameState = GameState.Max;
                gameStarted = false;
                break;

            // Fades to black at the current `fadingSpeed` and loads the "boss" scene on the frame
            // alpha reaches 1.
            case GameState.LoadBoss:
                blackScreen.enabled = true;

                if (blackScreen.color.a < 1)
                {
                    blackScreen.color = new Color(blackScreen.color.r, blackScreen.color.g, blackScreen.color.b, blackScreen.color.a + fadingSpeed * Time.deltaTime);
                    if (blackScreen.color.a >= 1)
                    {
                        blackScreen.color = Color.black;
                        blackScreen.enabled = false;
                        SceneManager.LoadScene("boss");
                    }
                }

                break;
            case GameState.Max:

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hits before play starts are ignored. Defeat begins only from `InGame`, so further hits
    /// during the fade don't restart it. Each hit sets a 0.3 s hit-stop and a screen shake of the
    /// same length.
    /// </summary>
    public void PlayerGotHit()
    {
        if (!gameStarted) { return; }

        playerLifes--;
        if (playerLifes <= 0 && CurrentGameState == GameState.InGame)
        {
            CurrentGameState = GameState.ScreenFading;
        }


        SetLifesInUI();
        collisionPauseTimer = 0.3f;
        ScreenShakeScript.Instance.SetNewShake(1, 1.5f, collisionPauseTimer);
    }

    float collisionPauseTimer = 0;

    /// <summary>
    /// The countdown uses `unscaledDeltaTime` because `timeScale` 0 would freeze `deltaTime`. It
    /// returns early while paused so it doesn't override the pause's time scale. With no hit-stop,
    /// it sets `timeScale` to 1 every frame.
    /// </summary>
    void CollisionPause()
    {
        if (gamePaused) return;

        if (collisionPauseTimer > 0)
        {
            collisionPauseTimer -= Time.unscaledDeltaTime;
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
            collisionPauseTimer = 0;
        }
    }

    /// <summary>
    /// Shows the remaining time as mm:ss. For example, 125.7 gives "02:05".
    /// </summary>
    void SetTimerInUI()
    {
        string minutes = "" + (int)(timerInS / 60);
        string seconds = "" + (int)(timerInS % 60);

        UITimerText.text = "" + minutes.PadLeft(2, '0') + ":" + seconds.PadLeft(2, '0');
    }

    /// <summary>
    /// Walks down from the top icon, hiding icons above `playerLifes` and stopping at the first one
    /// kept. Each icon is re-enabled before the check, so a regained life shows again. For example,
    /// with 4 start and 2 lives, indices 3 and 2 are hidden, index 1 stays on and the loop stops.
    /// </summary>
    void SetLifesInUI()
    {
        if (playerLifes <= 0) return;

        for (int i = startPlayerLifes; i >= 0; i--)
        {
            LifePanel[i - 1].enabled = true;
            if (i > playerLifes)
            {
                LifePanel[i - 1].enabled = false;
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Below 4 lives a life is added; at full lives the pickup grants 50 score instead.
    /// </summary>
    public void PlayerLifeUp()
    {
        if (playerLifes < 4) { playerLifes++; }
        else
        {
            HighscoreManagerScript.Instance.AddScoreItem(50);
        }

        SetLifesInUI();
    }

    public void SetRabbitBoostValueInUI(float _value)
    {
        RabbitBoostSlider.value = _value;
    }

    /// <summary>
    /// Pausing sets `timeScale` 0, shows the cursor and selects the continue button. Unpausing
    /// undoes all three.
    /// </summary>
    void CheckForGamePaused()
    {
        if (gamePaused)
        {
            SetMouseCursorActive(true);
            Time.timeScale = 0;
            PausePanel.SetActive(true);

            events.SetSelectedGameObject(continueButtonPausePanel);
        }
        else
        {
            SetMouseCursorActive(false);
            Time.timeScale = 1;
            PausePanel.SetActive(false);
        }
    }

    /// <summary>
    /// The stored crosshair sensitivity is applied to the eye controller before unpausing.
    /// </summary>
    public void ContinueGame()
    {
        gamePaused = false;
        ecs.SetCrosshairSensibility(HighscoreManagerScript.Instance.crosshairSensibility);
        CheckForGamePaused();
    }

    void SetMouseCursorActive(bool _value)
    {
        Cursor.visible = _value;
    }

    /// <summary>
    /// The crater appears halfway through the explosion animation, and the explosion object is
    /// hidden when it ends.
    /// </summary>
    IEnumerator PlanetExplosion(float _time)
    {
        yield return new WaitForSeconds(_time / 2);
        planetImageCrater.color = new Color(1, 1, 1, 1);
        yield return new WaitForSeconds(_time / 2);
        planetExplosion.SetActive(false);
    }


    /// <summary>
    /// Random.Range(0, 100) with ints returns 0..99, so &lt; dropPercent hits dropPercent of 100
    /// values.
    /// </summary>
    public void CheckForEnemyDrop(Vector3 _position)
    {
        if (Random.Range(0, 100) < dropPercent)
        {
            // The integer `Random.Range` excludes its maximum, so every pickup index from 0 to
            // `Count` - 1 is equally likely.
            Instantiate(pickUpsList[Random.Range(0, pickUpsList.Count)], _position, Quaternion.identity);
        }
    }

    public void LevelComplete()
    {
        CurrentGameState = GameState.LevelComplete;
    }

    public void LoadBoss()
    {
        CurrentGameState = GameState.LoadBoss;
    }

    /// <summary>
    /// Waits 1.5 s of scaled time before moving the state machine to `LevelComplete`.
    /// </summary>
    IEnumerator PortalWobbling()
    {
        yield return new WaitForSeconds(1.5f);

        LevelComplete();
    }

    public void StartWobbleCourutine()
    {
        StartCoroutine(PortalWobbling());
    }

    /// <summary>
    /// Redraws the team score on the HUD from `HighscoreManagerScript`.
    /// </summary>
    public void RefreshHighscore()
    {
        highscoreUIText.text = string.Empty + HighscoreManagerScript.Instance.CurrentTeamScore;
    }
}
