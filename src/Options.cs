/*
 * Back button that reactivates the main menu object and hides its own object.
 */
using UnityEngine;

public class Options : MonoBehaviour
{
    [SerializeField] GameObject mainMenu;

    public void GoMenu(){
        mainMenu.SetActive(true);
        gameObject.SetActive(false);
    }
}
