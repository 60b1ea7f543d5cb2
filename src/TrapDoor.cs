/*
 * Watches the door's z position. Once the door has moved more than half a unit below its starting
 * z, it activates the linked coin pile, and only does so once.
 */
using UnityEngine;

public class TrapDoor : MonoBehaviour
{
    [HideInInspector] public GameObject coinPile;
    
    private float initZ;
    private bool isOpen;
    
    private void Start()
    {
        initZ = transform.position.z;
    }
    
    private void FixedUpdate()
    {
        if (isOpen || coinPile == null)
            return;
        
        // Example: a starting z of 3 triggers once z drops below 2.5.
        if (transform.position.z + 0.5f < initZ)
        {
            coinPile.GetComponent<CoinPile>().Activate();
            isOpen = true;
        }
    }
}
