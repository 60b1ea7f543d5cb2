/*
 * Lobby pause-menu buttons; time scale is reset to 1 before resuming or loading the Menu scene so
 * play is not left frozen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LobbyMenu : MonoBehaviour
{
    public void Resume(){
        Time.timeScale = 1;
        gameObject.SetActive(false);
    }
    public void GoMenu(){
        Time.timeScale = 1;
        SceneManager.LoadScene("Menu");
    }
    public void QuitGame(){
        Application.Quit();
    }
}
