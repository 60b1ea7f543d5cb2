/*
 * Spawns acid drops from acidSpawner at a rate fixed per instance, chosen between minFireRate and
 * maxFireRate. In normal perspective each drop is launched along a direction tilted about X and
 * then randomly yawed. When flipped, it is only placed at the spawner with no force.
 */
using System.Collections;
using UnityEngine;

public class AcidGenerator : MonoBehaviour
{
    [SerializeField] private Transform acidSpawner;
    [SerializeField] private GameObject acidDrop;
    
    [SerializeField] private float dropSpeed = 10f;
    [SerializeField] private float minFireRate = 0.4f;
    [SerializeField] private float maxFireRate = 1f;
    private float fireRate;
    
    private void Start()
    {
        fireRate = Utils.RandomFloat(minFireRate, maxFireRate);
        StartCoroutine(Fire());
    }

    private IEnumerator Fire()
    {
        while (true)
        {
            // The interval is the reciprocal of the rate: a rate of 0.4 waits 2.5 seconds, and a
            // rate of 1 waits one second.
            yield return new WaitForSeconds(1f / fireRate);
            if (FlipManager.flipped) Drop();
            else Shoot();
        }
    }
    
    private void Shoot()
    {
        Vector3 direction = Vector3.forward;
        direction = Utils.RandomRotation(-70f, -85f, Axis.X) * direction;
        direction = Utils.RandomRotation(0f, 360f, Axis.Y) * direction;
        
        Rigidbody rb = Instantiate(acidDrop, acidSpawner).GetComponent<Rigidbody>();
        // Places the body at the spawner's world position, then VelocityChange adds dropSpeed of
        // velocity regardless of the drop's mass.
        rb.position = acidSpawner.position;
        rb.AddForce(dropSpeed * direction, ForceMode.VelocityChange);
    }
    
    private void Drop()
    {
        Instantiate(acidDrop, acidSpawner.position, Quaternion.identity, acidSpawner);
    }
}
