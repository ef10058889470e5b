/*
 * Fills the highscore panel: it first lets the manager evaluate and possibly save the current
 * score, then writes this scene's entries into three parallel text columns, one line each in
 * ranked order, plus the current score with time bonus and the team names.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighscorePanelScript : MonoBehaviour {

	public Text rabbitNamesText;
	public Text eyeNamesText;
	public Text scoresText;
	public Text currentScoreText;
	public Text currentTeamText;

	string rabbitNames;
	string eyeNames;
	string scores;
	string currentScore;
	string currentTeam;

	public void GetAllHighscoreDataAndDisplayIt () {
		HighscoreManagerScript.Instance.EvaluateHighscores ();

		rabbitNamesText.text = string.Empty;
		eyeNamesText.text = string.Empty;
		scoresText.text = string.Empty;
		currentScoreText.text = string.Empty;
		currentTeamText.text = string.Empty;

		foreach (Score score in HighscoreManagerScript.Instance.highscore.highScoreList) {
			if (score.level == UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex) {
				rabbitNamesText.text += score.nameRabbit + "\n";
				eyeNamesText.text += score.nameEye + "\n";
				scoresText.text += score.scoreValue + "\n";
			}
		}

		
		currentScoreText.text += HighscoreManagerScript.Instance.CurrentTeamScore + " ( Timebonus: "+ MainScript.instance.timeBonus + ")";
		currentTeamText.text += HighscoreManagerScript.Instance.RabbitNamePlayer1 + " & " + HighscoreManagerScript.Instance.EyeNamePlayer2;
	}



}
