/*
 * Cannon shot that keeps its Rigidbody's starting gravity setting for the first second. After
 * that, gravity follows the perspective: on in normal view, off when flipped. It is destroyed
 * after five seconds or when it hits a MeshDisplay collider.
 */
using System.Collections;
using UnityEngine;

public class CannonProjectile : MonoBehaviour
{
    private bool applyGravity;
    private Rigidbody rb;
    
    private void OnEnable()
    {
        FlipManager.OnPerspectiveChanged += ChangeGravity;
    }
    
    private void OnDisable()
    {
        FlipManager.OnPerspectiveChanged -= ChangeGravity;
    }
    
    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        StartCoroutine(ApplyGravity());
        StartCoroutine(Despawn());
    }
    
    private IEnumerator ApplyGravity()
    {
        yield return new WaitForSeconds(1f);
        applyGravity = true;
        ChangeGravity();
    }

    private void ChangeGravity()
    {
        // Perspective changes during the first second are ignored; ApplyGravity applies the
        // current perspective when that second ends.
        if (!applyGravity) return;
        rb.useGravity = !FlipManager.flipped;
    }
    
    private IEnumerator Despawn()
    {
        yield return new WaitForSeconds(5f);
        Destroy(gameObject);
    }
    
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("MeshDisplay"))
            Destroy(gameObject);
    }
}
