/*
 * Handles UI buttons: scene loads by name or build index, quitting, and resuming through
 * MainScript. It also toggles the controls panel and moves the event system's selection so
 * controller navigation lands on a visible button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;


public class ButtonScripts : MonoBehaviour {

    public Button returnButton;
    public Button startButton;


    public GameObject controlsPanel;

    public EventSystem es;


    public void Credits() {
        SceneManager.LoadScene("credits");
    }

    public void BacktoMainMenu() {
        SceneManager.LoadScene("menu");
    } 

    public void Continue() {

        MainScript.instance.ContinueGame();
    }


    public void Controls() {
        controlsPanel.SetActive(!controlsPanel.activeInHierarchy);

        // This reads the state after the toggle. If a parent of the panel is inactive, it reads
        // false and the selection goes to startButton.
        if (controlsPanel.activeInHierarchy) {
            es.SetSelectedGameObject(returnButton.gameObject);
        }
        else {
            es.SetSelectedGameObject(startButton.gameObject);
        }
    }


    public void ExitGame() {
        Application.Quit();

    }



    public void RestartLevel() {
        
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void StartNextLevel() {
        // Loads the next scene in build order. For example, build index 2 loads scene 3.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);

    }

  



}
