/*
 * Minion that BlackKnight spawns during its half-health phase. Each dragon follows the player on
 * the NavMesh, turns itself to face the player, and triggers its attack animation at a fixed rate;
 * DoAttack throws a projectile at the player. One projectile hit kills it. When the shared count
 * reaches zero, the perspective flips back to normal and the stored knight is reactivated.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Dragon : MonoBehaviour, ITarget
{
    /// <summary>
    /// Set by BlackKnight before it spawns dragons; cleared after the last dragon reactivates the
    /// knight.
    /// </summary>
    public static GameObject knight;
    /// <summary>
    /// Static count shared by all dragons; it goes up in Start and down once per dragon, when it is
    /// killed or otherwise removed.
    /// </summary>
    private static int count;
    private bool dead;
    
    [SerializeField] private NavMeshAgent agent;
    [SerializeField] private Animator animator;
    
    [SerializeField] private float attackRate = 2f;
    [SerializeField] private GameObject projectilePrefab;
    [SerializeField] private Transform projectileSpawner;
    
    private Transform player;
    
    private void Start()
    {
        count++;
        player = FindAnyObjectByType<PlayerController>().transform;
        // The agent only moves the dragon; its rotation is set by hand in FixedUpdate.
        agent.updateRotation = false;
        agent.updateUpAxis = false;
        StartCoroutine(Attack());
    }

    private void FixedUpdate()
    {
        if (NavMesh.SamplePosition(player.position, out NavMeshHit hit, 500f, NavMesh.AllAreas))
            agent.SetDestination(hit.position);
        // Faces the player, using world forward as the up axis.
        transform.rotation = Quaternion.LookRotation(Utils.Direction(transform.position, player.position), Vector3.forward);
        animator.SetFloat("Speed", agent.velocity.magnitude / agent.speed);
    }

    private IEnumerator Attack()
    {
        while (true)
        {
            // At the default attackRate of 2, the trigger fires every 0.5 seconds.
            yield return new WaitForSeconds(1f / attackRate);
            animator.SetTrigger("Attack");
        }
    }
    
    public void DoAttack()
    {
        Vector3 direction = Utils.Direction(projectileSpawner.position, player.position);
        var projectile = Instantiate(projectilePrefab, projectileSpawner.position, Quaternion.identity);
        Rigidbody rb = projectile.GetComponent<Rigidbody>();
        // Impulse of 15 along Utils.Direction toward the player, applied at once and divided by
        // the projectile's mass.
        rb.AddForce(direction * 15f, ForceMode.Impulse);
    }
    
    public void EnableAttack()
    {
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Projectile") && !dead)
        {
            // Setting dead first makes later hits ignored and tells OnDestroy that the count is
            // already reduced.
            dead = true;
            count--;
            if (count == 0)
            {
                Debug.Log("All dragons are dead - flipping perspective.");
                FlipManager.Flip(Perspective.Normal);
                knight.SetActive(true);
                knight = null;
            }
            
            Destroy(gameObject);
        }
    }
    
    private void OnDestroy()
    {
        // A dragon removed without being killed, as when the scene unloads, leaves the count too.
        if (!dead) count--;
    }
}
