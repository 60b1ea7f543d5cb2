/*
 * Level exit that raises OnExit when the player walks in while it is active. On boss levels it
 * starts hidden and inactive until BlackKnight.OnDeath turns it and its mesh back on.
 */
using System;
using UnityEngine;

public class ExitPortal : MonoBehaviour
{
    public static Action OnExit;
    private bool activated = true;
    
    private void OnEnable()
    {
        BlackKnight.OnDeath += Activate;
    }
    
    private void OnDisable()
    {
        BlackKnight.OnDeath -= Activate;
    }
    
    private void Start()
    {
        if (LevelManager.IsBossLevel)
        {
            activated = false;
            GetComponentInChildren<MeshRenderer>().enabled = false;
        }
    }
    
    private void Activate()
    {
        activated = true;
        GetComponentInChildren<MeshRenderer>().enabled = true;
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && activated)
        {
            Debug.Log("Player entered exit portal.");
            // Leaving in the flipped view toggles back to normal first, so OnExit listeners run
            // with the normal perspective.
            if (FlipManager.flipped)
                FlipManager.Flip(Perspective.Toggle);
            OnExit?.Invoke();
        }
    }
}
