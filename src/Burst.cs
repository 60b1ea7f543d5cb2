/*
 * Destroys its own game object when the application quits.
 */
using UnityEngine;

public class Burst : MonoBehaviour
{
    private void OnApplicationQuit()
    {
        Destroy(gameObject);
    }
}
