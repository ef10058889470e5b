/*
 * Runs the main menu: the level-selection panel, the controls panel, the player-profile label and
 * a live count of connected controllers. Opening a panel makes the main buttons non-interactable
 * and moves the EventSystem selection onto that panel, so controller navigation lands there.
 * Closing it restores the buttons and selects the new-game button. `currentLevel` is 1-based: it
 * picks the sprite at `currentLevel - 1`, and `LoadScene` uses it as the build index. Each time a
 * level is shown, the highscore files are handled again and the scores for that level are listed
 * in three parallel text columns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Linq;

/// <summary>
/// Kept as a single `Instance`; a second copy destroys its own GameObject.
/// </summary>
public class LevelSelectorScript : MonoBehaviour
{
    public List<Sprite> levelSpritePics = new List<Sprite>();
    public Image levelPicture;

    public Button buttonLeft;
    public Button buttonRight;

    public Text textLevelName;
    public GameObject levelSelectionPanel;
    public GameObject enterNamesPanel;

    public Text profileText;
    private int numConnectedControllers;

	public Text rabbitNamesText;
    public Text eyeNamesText;
    public Text scoresText;


    public Slider sound;
    public Button credits;
    public Button controls;
    public Button newGame;
    public Button levels;
    public Button quit;
    public Button resetProfile;
    public Button returnButton;
    public Button levelStart;

    public Button submit;

    public GameObject controlsPanel;

    /// <summary>
    /// Ranges from 1 to `maxLevels`. It is reset to 1 every time the selection panel is toggled.
    /// </summary>
    private int currentLevel = 1;
    private int maxLevels = 6;

    public EventSystem es;

    public Text connectedControllers;

    public static LevelSelectorScript Instance { get; private set; }

    /// <summary>
    /// The first instance claims `Instance`. A later one returns right after `Destroy`, so it never
    /// touches `enterNamesPanel`.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        enterNamesPanel.SetActive(false);
    }

    void Start()
    {
        // If either name is empty, only the bare "Players: " prefix is shown.
        if (HighscoreManagerScript.Instance.RabbitNamePlayer1 == string.Empty || HighscoreManagerScript.Instance.EyeNamePlayer2 == string.Empty)
        {
            profileText.text = "Players: ";
        }
        else
        {
            profileText.text = "Players: " + HighscoreManagerScript.Instance.RabbitNamePlayer1 + " & " + HighscoreManagerScript.Instance.EyeNamePlayer2;
        }
        RefreshConnectedControllerUI();
    }
    void Update()
    {
        RefreshConnectedControllerUI();
    }
    /// <summary>
    /// Called every frame from `Update`, so the label follows plugging and unplugging. Empty
    /// joystick names are skipped and not counted. The label turns green only when exactly two
    /// controllers are counted.
    /// </summary>
    void RefreshConnectedControllerUI()
    {
        numConnectedControllers = 0;
        foreach (string controller in Input.GetJoystickNames().ToList())
        {
            if (controller == string.Empty) continue;
            numConnectedControllers++;
        }
        connectedControllers.text = string.Empty + numConnectedControllers + " Controller connected";

        if (numConnectedControllers == 2) connectedControllers.color = Color.green;
        else
            connectedControllers.color = Color.red;
    }
    void DisplayLevel()
    {

        // The first level is labelled as the tutorial and later ones are numbered from 1. For
        // example, `currentLevel` 1 shows "Level: Tutorial" and 3 shows "Level: 2".
        textLevelName.text = "Level: " + ((currentLevel - 1 == 0) ? "Tutorial" : string.Empty + (currentLevel - 1)) ;

        levelPicture.sprite = levelSpritePics[currentLevel - 1];

        // The highscore files are handled before `highScoreList` is read, so the columns reflect
        // that step.
        HighscoreManagerScript.Instance.highscore.ManageHighScoreFiles();
		rabbitNamesText.text = string.Empty;
        eyeNamesText.text = string.Empty;
        scoresText.text = string.Empty;

        // Each matching score appends one line to all three columns, so row n of each column
        // belongs to the same entry.
        foreach (Score ScoreObject in HighscoreManagerScript.Instance.highscore.highScoreList)
        {
            if (ScoreObject.level == currentLevel)
            {
                rabbitNamesText.text += string.Empty + ScoreObject.nameRabbit + "\n";
                eyeNamesText.text += string.Empty + ScoreObject.nameEye + "\n";
                scoresText.text += string.Empty + ScoreObject.scoreValue + "\n"  ;
                
            }
        }

        // The left arrow's Button component is disabled at the first level and the right arrow's
        // at the last. `IncreaseLevel` and `DecreaseLevel` rely on this to stay within
        // 1..`maxLevels`. At either end, selection moves to the start button.
        if (currentLevel == 1)
        {
            buttonLeft.enabled = false;
            buttonRight.enabled = true;
            es.SetSelectedGameObject(levelStart.gameObject);
        }

        else if (currentLevel == maxLevels)
        {
            buttonRight.enabled = false;
            buttonLeft.enabled = true;
            es.SetSelectedGameObject(levelStart.gameObject);
        }
        else
        {
            buttonRight.enabled = true;
            buttonLeft.enabled = true;
        }
    }

    /// <summary>
    /// With a profile, the scene whose build index equals `currentLevel` is loaded. Without one,
    /// the name-entry panel opens with `submit` selected.
    /// </summary>
    public void StartLevel()
    {
        if (HighscoreManagerScript.Instance.profileCreated == true)
        {
            SceneManager.LoadScene(currentLevel);
        }
        else
        {
            enterNamesPanel.SetActive(true);
            es.SetSelectedGameObject(submit.gameObject);

        }
        
    }

	/// <summary>
	/// Steps up by one and redraws. The bound comes only from the arrow that `DisplayLevel`
	/// disables.
	/// </summary>
	public void IncreaseLevel()
    {
        currentLevel++;
        DisplayLevel();
    }

    public void DecreaseLevel()
    {
        currentLevel--;
        DisplayLevel();
    }

    /// <summary>
    /// Flips the panel and swaps which buttons are interactable. Because `DisplayLevel` runs only
    /// on opening, a reopened panel always starts on the first level.
    /// </summary>
    public void ToggleLevelSelectionScreen()
    {
        levelSelectionPanel.SetActive(!levelSelectionPanel.activeInHierarchy);

        if (levelSelectionPanel.activeInHierarchy)
        {
            DisableMainButtons();
            es.SetSelectedGameObject(levelStart.gameObject);
        }
        else
        {
            EnableMainButtons();
            es.SetSelectedGameObject(newGame.gameObject);
            es.SetSelectedGameObject(newGame.gameObject);

        }
        currentLevel = 1;
        if (levelSelectionPanel.activeInHierarchy)
        {
            DisplayLevel();
        }
    }

    /// <summary>
    /// Uses the same toggle pattern as the level panel, but selects the return button while the
    /// panel is open.
    /// </summary>
    public void Controls()
    {
        controlsPanel.SetActive(!controlsPanel.activeInHierarchy);

        if(controlsPanel.activeInHierarchy)
        {
            DisableMainButtons();
            es.SetSelectedGameObject(returnButton.gameObject);
        }
        else
        {
            EnableMainButtons();
            es.SetSelectedGameObject(newGame.gameObject);
        }
    }

    /// <summary>
    /// After the profile is reset, the label is rebuilt with the same empty-name rule as `Start`.
    /// </summary>
    public void ResetProfile()
    {
        HighscoreManagerScript.Instance.ResetProfile();
        if (HighscoreManagerScript.Instance.RabbitNamePlayer1 == string.Empty || HighscoreManagerScript.Instance.EyeNamePlayer2 == string.Empty)
        {
            profileText.text = "Players: ";
        }
        else
        {
            profileText.text = "Players: " + HighscoreManagerScript.Instance.RabbitNamePlayer1 + " & " + HighscoreManagerScript.Instance.EyeNamePlayer2;
        }
    }

    void EnableMainButtons()
    {
        sound.interactable = true;
        credits.interactable = true;
        controls.interactable = true;
        newGame.interactable = true;
        levels.interactable = true;
        quit.interactable = true;
        resetProfile.interactable = true;
    }
    void DisableMainButtons()
    {
        sound.interactable = false;
        credits.interactable = false;
        controls.interactable = false;
        newGame.interactable = false;
        levels.interactable = false;
        resetProfile.interactable = false;
        quit.interactable = false;
    }
}
