/*
 * Main menu buttons. Starting play loads the Lobby scene with normal time, while the bindings and
 * options buttons swap panels in place by activating the target and hiding this menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [SerializeField] GameObject bindingMenu, settingsMenu;

    public void GoLobby(){
        Time.timeScale = 1;
        SceneManager.LoadScene("Lobby");
    }
    public void GoBindings(){
        bindingMenu.SetActive(true);
        gameObject.SetActive(false);
    }
    public void GoOptions(){
        settingsMenu.SetActive(true);
        gameObject.SetActive(false);
    }
    public void QuitGame(){
        Application.Quit();
    }
}
