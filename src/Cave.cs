/*
 * Loads the scene named Level when the player enters this trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cave : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            SceneManager.LoadScene("Level");
        }
    }
}
