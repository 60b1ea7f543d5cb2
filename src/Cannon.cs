/*
 * Fires projectiles along the cannon's own forward direction, one every 1/rate seconds. The rate
 * is fixed per instance between minFireRate and maxFireRate; a rate of 0.5 fires every two
 * seconds.
 */
using System.Collections;
using UnityEngine;

public class Cannon : MonoBehaviour
{
    [SerializeField] private Transform projectileSpawner;
    [SerializeField] private GameObject projectile;
    
    [SerializeField] private float projectileSpeed = 10f;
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
            yield return new WaitForSeconds(1f / fireRate);
            Shoot();
        }
    }
    
    private void Shoot()
    {
        // The projectile is parented to the spawner and placed at its world position;
        // VelocityChange then gives it projectileSpeed regardless of mass.
        Rigidbody rb = Instantiate(projectile, projectileSpawner).GetComponent<Rigidbody>();
        rb.position = projectileSpawner.position;
        rb.AddForce(projectileSpeed * transform.forward, ForceMode.VelocityChange);
    }
}
