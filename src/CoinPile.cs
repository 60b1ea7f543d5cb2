/*
 * Coin reward that can be collected only after Activate has been called, which TrapDoor does.
 */
using UnityEngine;

public class CoinPile : MonoBehaviour
{
    private bool active;
    
    private void Start()
    {
        active = false;
    }
    
    public void Activate()
    {
        active = true;
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (!active) return;
        
        if (other.CompareTag("Player"))
        {
            // Points scale with the level multiplier and are truncated: 1.5 gives 15 and 1.25
            // gives 12.
            DataManager.AddPoints((int)(10f * LevelManager.Multiplier));
            Destroy(gameObject);
        }
    }
}
