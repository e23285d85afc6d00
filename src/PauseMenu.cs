/*
 * Toggles pause with P or Escape, showing the pause panel and setting Time.timeScale to 0, and
 * restores normal time when toggled off. LeaveGame loads the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{

    public GameObject pauseMenu;
    bool paused = false;
   
    public void Update(){

        if(Input.GetKeyDown("p")||Input.GetKeyDown("escape")){
            paused= !paused;
        }

        // Applied every frame, not only when toggled, so the panel and time scale always match
        // paused.
        if(paused){
            pauseMenu.SetActive(true);
            Time.timeScale =0f;
        }else{ 
            pauseMenu.SetActive(false);
            Time.timeScale = 1f;
        }
    }

    public void LeaveGame(){
        SceneManager.LoadScene("Main menu");
    }
}
