/*
 * Acid pool that removes itself after twenty seconds, or at once when the perspective changes.
 */
using System.Collections;
using UnityEngine;

public class AcidPool : MonoBehaviour
{
    private void OnEnable()
    {
        FlipManager.OnPerspectiveChanged += Delete;
    }
    
    private void OnDisable()
    {
        FlipManager.OnPerspectiveChanged -= Delete;
    }
    
    private void Start()
    {
        StartCoroutine(Despawn());
    }
    
    private IEnumerator Despawn()
    {
        yield return new WaitForSeconds(20f);
        Destroy(gameObject);
    }
    
    private void Delete()
    {
        Destroy(gameObject);
    }
}
