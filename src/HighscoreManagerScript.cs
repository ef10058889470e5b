/*
 * Keeps team score, player names and crosshair sensitivity in a singleton that survives scene
 * loads, and stores per-level high scores as XML in highscore.xml in the working directory.
 * Highscore holds the list and handles loading, ranking and saving; Score is one entry whose
 * public fields are what XmlSerializer writes. Kills add score with a combo multiplier, items add
 * flat points, and EvaluateHighscores decides at level end whether the team's score goes into the
 * file.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;

[Serializable]
[XmlRoot("Highscore")]
public class Highscore {
	[XmlArray("HighscoreListe"), XmlArrayItem("Scores")]
	public List<Score> highScoreList = new List<Score>();

	public Highscore () {
		highScoreList = new List<Score> ();
	}

	/// <summary>
	/// Replaces the in-memory list with the file's list, or creates the file from the current list
	/// when none exists; either way entries are then ranked.
	/// </summary>
	public void ManageHighScoreFiles() {
		if (File.Exists ("highscore.xml")) {
			
			highScoreList = LoadHighScore ().highScoreList;
		} else {
			SaveHighScore ();
		}

        EvaluateRating();
    }

    /// <summary>
    /// Sorts by score descending and numbers ranks from 1: scores 80, 120, 50 become 120 (1), 80
    /// (2), 50 (3). Ranks span all levels together.
    /// </summary>
    void EvaluateRating() {
        highScoreList = (from s in highScoreList select s).OrderByDescending(s => s.ScoreValue).ToList();

        int mCounter = 1;

        foreach (Score mScore in highScoreList) {
            mScore.IDrating = mCounter;
            mCounter++;
        }
    }
	
	public void SaveHighScore(){

        // Ranks are refreshed before writing; FileMode.Create replaces any existing file.
        EvaluateRating();

        XmlSerializer serializer = new XmlSerializer (typeof(Highscore));
		using (FileStream fs = new FileStream ("highscore.xml", FileMode.Create, FileAccess.Write)) {
			serializer.Serialize (fs, this);
		}
	}

	public Highscore LoadHighScore () {
		XmlSerializer serializer = new XmlSerializer (typeof(Highscore));
		using (FileStream fs = new FileStream ("highscore.xml", FileMode.Open)) {
			XmlReaderSettings settings = new XmlReaderSettings ();
			// A null XmlResolver keeps the reader from fetching external entities or DTDs.
			settings.XmlResolver = null;
			using (XmlReader reader = XmlReader.Create (fs, settings)) {
				Highscore highscore = serializer.Deserialize (reader) as Highscore;
				return highscore;
			}
		}
	}
}

[Serializable]
public class Score {

	public int level;
	public string nameRabbit; 
	public string nameEye;
	public float scoreValue;
	public int mIDrating;

	/// <summary>
	/// XmlSerializer needs the parameterless constructor.
	/// </summary>
	public Score() { }
	
	public Score(int _level, float _scoreValue, string _nameRabbit, string _nameEye) {
		level = _level;
		scoreValue = _scoreValue;
		nameEye = _nameEye;
		nameRabbit = _nameRabbit;
	}

    /// <summary>
    /// XmlIgnore keeps these wrappers from being written a second time beside the public fields.
    /// </summary>
    [XmlIgnore] public float ScoreValue { get { return scoreValue; } }
    [XmlIgnore]
    public int IDrating
    {
        get { return mIDrating; }
        set { mIDrating = value; }
    }
}

public class HighscoreManagerScript : MonoBehaviour {
    public static HighscoreManagerScript Instance { get; private set; }
	public string RabbitNamePlayer1 { get; private set; }
	public string EyeNamePlayer2 { get; private set; }
	public int CurrentTeamScore { get; private set; }
	public bool profileCreated { get; private set; }
	bool inHighscore;
	public Highscore highscore { get; private set; }
    public float crosshairSensibility { get; private set; }

    EyeControllerScript ecs;

    Slider sensibilitySlider;

	int killcount = 0;
	float killTimer = 0;
	float killResetAfter = .75f;

	/// <summary>
	/// The first instance sets defaults and claims Instance; any later copy destroys itself, so
	/// sensitivity and names persist across scenes.
	/// </summary>
	void Awake () {
        if(Instance == null) {
            crosshairSensibility = 20f;
            Instance = this;
            EyeNamePlayer2 = string.Empty;
			RabbitNamePlayer1 = string.Empty;
        }
        
        if (Instance != this) {
            Destroy(gameObject);
			return;
        }

        DontDestroyOnLoad(gameObject);
		
		highscore = new Highscore ();
        
		CurrentTeamScore = 0;
	}
	/// <summary>
	/// On every scene load the surviving instance starts a fresh score and empty in-memory list,
	/// and hooks the sensitivity slider if the scene has a CrosshairSlider; in scenes without one
	/// the lookup throws inside the try and is skipped.
	/// </summary>
	void OnLevelWasLoaded () {
        if (Instance == null) {
            Instance = this;
        }

        if (Instance != this) {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        highscore = new Highscore();

        CurrentTeamScore = 0;

        try {
            sensibilitySlider = GameObject.Find("CrosshairSlider").GetComponent<Slider>();
            sensibilitySlider.value = crosshairSensibility;
            sensibilitySlider.onValueChanged.AddListener(delegate { SetCrosshairSensibility(sensibilitySlider.value); });
        } catch (Exception) { }
    }

	void Update () {
		killTimer += Time.deltaTime;

		// Kills more than 0.75 s apart break the combo.
		if (killTimer > killResetAfter) {
			killcount = 0;
		}
	}

	/// <summary>
	/// Each kill within the combo window multiplies its value by its place: three 10-point kills
	/// score 10 + 20 + 30 = 60, with double and triple kill effects on the second and third, after
	/// which the count restarts.
	/// </summary>
	public void AddScore (int _value, Vector3 _position) {
		if (killcount == 1) {
			Instantiate (MainScript.instance.doubleKillParticleSystem, _position, Quaternion.identity);
		} else if (killcount == 2) {
			Instantiate (MainScript.instance.trippleKillParticleSystem, _position, Quaternion.identity);
		}
		killcount++;
		
		CurrentTeamScore += _value * killcount;
		killTimer = 0;
		killcount = killcount >= 3 ? 0 : killcount;

		MainScript.instance.highscoreAnimator.SetTrigger ("change");
		MainScript.instance.RefreshHighscore ();
	}

	public void AddScoreItem (int _value) {
		MainScript.instance.highscoreAnimator.SetTrigger ("change");
		CurrentTeamScore += _value;
		MainScript.instance.RefreshHighscore ();
	}

	/// <summary>
	/// After reloading and ranking the file, the team qualifies if it beats any stored entry for
	/// this scene's build index or the level has fewer than five entries; a qualifying score is
	/// appended and the whole list saved.
	/// </summary>
	public void EvaluateHighscores () {
		highscore.ManageHighScoreFiles ();

		inHighscore = false;

		int possibleListEntryAmount = 0;
		foreach (Score mscore in highscore.highScoreList) {
			if (mscore.level == SceneManager.GetActiveScene ().buildIndex) {
				possibleListEntryAmount++;

				if (CurrentTeamScore > mscore.scoreValue) {
					inHighscore = true;
					break;
				}
			}
		}

		if (possibleListEntryAmount < 5) {
			inHighscore = true;
		}

		if (inHighscore) {
			highscore.highScoreList.Add (new Score (SceneManager.GetActiveScene ().buildIndex, CurrentTeamScore, RabbitNamePlayer1, EyeNamePlayer2));
			highscore.SaveHighScore ();
		}
	}

	public void ResetProfile () {
		profileCreated = false;
		RabbitNamePlayer1 = string.Empty;
		EyeNamePlayer2 = string.Empty;
	}

	/// <summary>
	/// Both names must be non-empty; on failure the previous names stay but profileCreated is
	/// cleared.
	/// </summary>
	public bool SaveNames (string _rabbitName, string _eyeName) {
		if (_rabbitName == string.Empty || _eyeName == string.Empty) {
			profileCreated = false;
			return false;
		}

		RabbitNamePlayer1 = _rabbitName;
		EyeNamePlayer2 = _eyeName;

		profileCreated = true;
		return true;
	}

    public void SetCrosshairSensibility (float _value) {
        crosshairSensibility = _value;
    }
}
