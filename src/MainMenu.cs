/*
 * Drives the title screen. Buttons swap between the menu and credits panels or quit, and any key
 * press other than the left mouse button loads the Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{

    public GameObject mainMenuPanel;
    public GameObject creditsPanel;


    public void OnClickQuit()
    {
        Application.Quit();
    }
    
    public void OnClickCredits(){
        mainMenuPanel.SetActive(false);
        creditsPanel.SetActive(true);
    }

    public void OnClickVoltar()
    {
        creditsPanel.SetActive(false);
        mainMenuPanel.SetActive(true);
    }

    public void Update()
    {
        // Leaving out mouse button 0 lets the panel buttons be clicked without starting the game.
        if(Input.anyKeyDown && !Input.GetMouseButtonDown(0)){
            SceneManager.LoadScene("Game");
        }
    }
}
