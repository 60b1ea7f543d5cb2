/*
 * Toggles pause on the Pause input action. Time scale flips between 0 and 1, and the pause menu
 * flips visibility with it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PauseManager : MonoBehaviour
{
    [SerializeField] GameObject pauseMenu;
    PlayerInput playerInput;
    InputAction pause;

    /// <summary>
    /// Static, so it survives scene loads. Game over sets it false to block pausing, and Start
    /// resets it when a scene with this component loads.
    /// </summary>
    public static bool active = true;

    void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        pause = playerInput.actions["Pause"];
    }
    private void OnEnable(){
        pause.Enable();
        pause.performed += Pause;
    }
    private void OnDisable(){
        pause.Disable();
        pause.performed -= Pause;
    }

    void Start()
    {
        active = true;
    }

    void Pause(InputAction.CallbackContext ctx){
        if (!active) return;
        Time.timeScale = Time.timeScale == 0 ? 1 : 0;
        pauseMenu.SetActive(!pauseMenu.activeSelf);
    }
}
