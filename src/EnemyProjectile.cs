/*
 * Enemy shot carrying a damage value. It is destroyed when the perspective changes, twenty seconds
 * after being enabled, or on entering a MeshDisplay trigger.
 */
using UnityEngine;

public class EnemyProjectile : MonoBehaviour
{
    public float damage = 10f;
    
    private void OnEnable()
    {
        FlipManager.OnPerspectiveChanged += DestroyWrapper;
        Invoke(nameof(DestroyWrapper), 20f);
    }
    
    private void OnDisable()
    {
        FlipManager.OnPerspectiveChanged -= DestroyWrapper;
    }
    
    private void DestroyWrapper()
    {
        if (gameObject != null)
            Destroy(gameObject);
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("MeshDisplay"))
            Destroy(gameObject);
    }
}
