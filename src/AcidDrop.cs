/*
 * Acid projectile that lives for at most five seconds and is destroyed on any perspective change.
 * Gravity is set once at spawn from the current perspective and is off when flipped. Hitting a
 * MeshDisplay collider destroys it; in normal perspective it first leaves a randomly chosen acid
 * decal where it struck.
 */
using System.Collections;
using UnityEngine;

public class AcidDrop : MonoBehaviour
{
    [SerializeField] private GameObject[] acidDecals;
    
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
        GetComponent<Rigidbody>().useGravity = !FlipManager.flipped;
        StartCoroutine(Despawn());
    }
    
    private IEnumerator Despawn()
    {
        yield return new WaitForSeconds(5f);
        Destroy(gameObject);
    }
    
    private void Delete()
    {
        Destroy(gameObject);
    }
    
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("MeshDisplay"))
        {
            if (!FlipManager.flipped)
            {
                Vector3 position = collision.GetContact(0).point;
                // Keeps only the contact's horizontal position and places the decal just above the
                // y = 0 plane.
                position = new Vector3(position.x, 0.001f, position.z);
                
                int random = Utils.RandomInt(0, acidDecals.Length);
                // The 90 degree X tilt lays the decal flat and the random Y angle varies its
                // orientation. It is parented to the drop's parent, so it outlives the drop.
                Instantiate(acidDecals[random], position, Quaternion.Euler(new Vector3(90f, Utils.RandomFloat(0f, 360f), 0f)), transform.parent);
            }
            Destroy(gameObject);
        }
    }
}
