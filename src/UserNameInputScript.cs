/*
 * Saves both entered names through the highscore manager and starts the level only when that save
 * reports success.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserNameInputScript : MonoBehaviour
{
    public InputField rabbitName;
    public InputField eyeName;


    public void SaveNamesAndStartGame()
    {
        if (HighscoreManagerScript.Instance.SaveNames(rabbitName.text, eyeName.text))
        {
            LevelSelectorScript.Instance.StartLevel();
        }

    }
}
