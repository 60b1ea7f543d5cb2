/*
 * Boss enemy that chases the player on the NavMesh and picks random attacks based on distance. A
 * small state machine drives it: Roaming follows the player and may start an attack, Attacking
 * holds the agent until animation layer 1 returns to its Default state, and Dead stops everything.
 * Health scales with LevelManager.Multiplier. The first hit that leaves it below half health
 * spawns dragons, flips the perspective and hides the knight until the last dragon reactivates it.
 * Death raises OnDeath, and the object is destroyed twenty seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AI;

public class BlackKnight : MonoBehaviour
{
    /// <summary>
    /// Raised once, when health first reaches zero; ExitPortal listens to it to unlock itself.
    /// </summary>
    public static Action OnDeath;
    
    [SerializeField] private NavMeshAgent agent;
    [SerializeField] private Animator animator;
    
    [SerializeField] private float maxHealth = 1000f;
    private float health;
    
    private State state;
    
    public Attack attack1;
    public Attack attack2;
    public Attack attack3;
    
    private AttacksContainer attacksContainer = new AttacksContainer();
    
    [SerializeField] private GameObject explosionPrefab;
    [SerializeField] private GameObject dragonPrefab;
    
    [SerializeField] private int dragonCount = 10;
    /// <summary>
    /// Cleared after the first half-health spawn, so dragons appear at most once per knight.
    /// </summary>
    private bool spawnDragons = true;
    
    private Transform player;
    /// <summary>
    /// Stays false until one second after Start, so no attack begins in that first second.
    /// </summary>
    private bool canAttack;
    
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
        player = FindAnyObjectByType<PlayerController>().transform;
        state = State.Roaming;
        
        attacksContainer.AddAttack(attack1);
        attacksContainer.AddAttack(attack2);
        attacksContainer.AddAttack(attack3);
        StartCoroutine(EnableAttack());

        // Example: maxHealth 1000 and a multiplier of 1.5 give 1500 health, and dragons spawn once
        // it falls below 750.
        health = maxHealth * LevelManager.Multiplier;
    }
    
    private void Update()
    {
        if (state == State.Attacking)
        {
            // When layer 1 is back in its Default state, the attack counts as over: roaming
            // resumes at once and the agent restarts half a second later.
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(1); 
            if (info.IsName("Default"))
            {
                StartCoroutine(EnableAgent(0.5f));
                state = State.Roaming;
            }
        }
    }

    private void FixedUpdate()
    {
        if (state == State.Dead) return;
        
        // The destination is the NavMesh point nearest the player within 500 units; if none is
        // found, the previous destination stays.
        if (agent.enabled && NavMesh.SamplePosition(player.position, out NavMeshHit hit, 500f, NavMesh.AllAreas))
            agent.SetDestination(hit.position);
        
        // Normalised speed for the animator, e.g. a velocity of 3 with an agent speed of 6 gives
        // 0.5.
        animator.SetFloat("Speed", agent.velocity.magnitude / agent.speed);
        
        if (state == State.Roaming && canAttack)
        {
            // Attack
            float distance = Vector3.Distance(transform.position, player.position);
            List<Attack> possibleAttacks = attacksContainer.GetPossible(distance);
            if (possibleAttacks.Count > 0)
            {
                state = State.Attacking;
                // The agent stops in place for the attack; EnableAgent releases it after the
                // animation ends.
                agent.isStopped = true;
                
                int selected = Utils.RandomInt(0, possibleAttacks.Count);
                possibleAttacks[selected].StartAttack(this);
            }
        }
    }
    
    /// <summary>
    /// Besides restarting the agent, this switches off every attack collider that StartAttack may
    /// have enabled, so weapon colliders are off again while roaming.
    /// </summary>
    private IEnumerator EnableAgent(float delay)
    {
        yield return new WaitForSeconds(delay);
        agent.isStopped = false;
        
        foreach (Attack attack in attacksContainer.attacks)
        {
            Collider collider = attack.attackCollider;
            if (collider != null)
                collider.enabled = false;
        }
    }
    
    private IEnumerator EnableAttack()
    {
        yield return new WaitForSeconds(1f);
        canAttack = true;
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Projectile") && state != State.Dead)
        {
            animator.SetTrigger("Hit");
            // Damage is read from the Projectile component of the entering collider.
            float damage = other.GetComponent<Projectile>().damage;
            health -= damage;

            // A killing hit takes only this branch, so one hit that drops health from above half
            // to zero never spawns dragons.
            if (health <= 0f) // Died
            {
                agent.enabled = false;
                state = State.Dead;
                animator.SetTrigger("Die");
                OnDeath?.Invoke();
                // The body stays for twenty seconds; a perspective change while dead removes it
                // sooner through Delete().
                StartCoroutine(Delete(20f));
            }
            else if (health < maxHealth * LevelManager.Multiplier / 2f && spawnDragons) // Half hp - spawn dragons
            {
                spawnDragons = false;
                SpawnDragons();
            }
        }
    }
    
    /// <summary>
    /// Stores this knight in Dragon.knight so the last dragon killed can reactivate it. It then
    /// spawns dragonCount dragons at positions from ObjectSpawner.grid, each with a random yaw.
    /// </summary>
    private void SpawnDragons()
    {
        Dragon.knight = gameObject;
        for (int i = 0; i < dragonCount; i++)
        {
            Vector3 position = ObjectSpawner.grid.GetRandomPosition(2, true);
            Quaternion rotation = Quaternion.Euler(0, Utils.RandomInt(0, 360), 0);
            Instantiate(dragonPrefab, position, rotation);
        }
        
        FlipManager.Flip(Perspective.Flipped);
        // Deactivating the knight stops its Update, FixedUpdate and trigger handling, and
        // OnDisable unsubscribes Delete until the knight is reactivated.
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// On a perspective change only a dead knight is removed; a living one ignores the event.
    /// </summary>
    private void Delete()
    {
        if (gameObject != null)
            if (state == State.Dead)
                Destroy(gameObject);
    }
    
    private IEnumerator Delete(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }

    private enum State
    {
        Roaming,
        Attacking,
        Dead
    }
    
    private class AttacksContainer
    {
        public List<Attack> attacks = new List<Attack>();
        /// <summary>
        /// Starts inverted at (MaxValue, MinValue), so the first AddAttack sets both bounds to that
        /// attack's damage. Example: damages of 100, 50 and 200 leave min 50 and max 200.
        /// </summary>
        public Interval<float> extremesDamage = new Interval<float>(float.MaxValue, float.MinValue);
        
        public void AddAttack(Attack attack)
        {
            attacks.Add(attack);
            extremesDamage.min = Mathf.Min(extremesDamage.min, attack.attackDamage);
            extremesDamage.max = Mathf.Max(extremesDamage.max, attack.attackDamage);
        }

        /// <summary>
        /// Returns the attacks whose range contains the distance and that are off cooldown; an
        /// empty list means the knight keeps roaming.
        /// </summary>
        public List<Attack> GetPossible(float distance)
        {
            List<Attack> possible = new List<Attack>();
            foreach (var attack in attacks)
                if (attack.attackRange.Contains(distance) && attack.active)
                    possible.Add(attack);
            return possible;
        }
    }
    
    [Serializable]
    public class Attack
    {
        /// <summary>
        /// Picks the animator trigger, e.g. index 2 fires Attack2. Only index 2 uses the explosion
        /// line instead of enabling attackCollider.
        /// </summary>
        public int index;
        public Collider attackCollider;
        
        public float attackDamage = 100f;
        public Interval<float> attackRange = new Interval<float>(0f, 10f);
        public float cooldown = 10f;
        
        public bool active = true;
        
        /// <summary>
        /// Cooldown is started without awaiting it, so active becomes false at once and the attack
        /// carries on immediately.
        /// </summary>
        public void StartAttack(BlackKnight knight)
        {
            Cooldown();
            knight.animator.SetTrigger("Attack" + index);
            
            if (index == 2)
            {
                Attack2(knight);
            }
            else
            {
                attackCollider.enabled = true;
            }
        }
        
        /// <summary>
        /// After a 750 ms wind-up, lays a line of 60 to 120 explosions moving forward from a point
        /// 20 units ahead of the knight. Each explosion is 0.5 units further on, with a sideways
        /// offset from RandomFloat(-5, 5), and carries this attack's damage. Example: 100
        /// explosions reach 20 + 0.5 × 99 = 69.5 units ahead. The forward direction is fixed when
        /// the line starts.
        /// </summary>
        private async void Attack2(BlackKnight knight)
        {
            await Task.Delay(750);
            // Unity's null check is also true for a destroyed knight, so the line stops once the
            // knight is gone.
            if (knight == null) return;
            
            Vector3 forward = knight.transform.forward;
            Vector3 right = knight.transform.right;
            
            Vector3 basePosition = knight.transform.position + 20f * forward;
            int numberOfExplosions = Utils.RandomInt(60, 120);
            for (int i = 0; i < numberOfExplosions; i++)
            {
                await Task.Delay(Utils.RandomInt(5, 20));
                
                if (knight == null) return;
                Vector3 position = basePosition + Utils.RandomFloat(-5f, 5f) * right;
                var explosion = Instantiate(knight.explosionPrefab, position, Quaternion.identity).GetComponent<Explosion>();
                explosion.damage = attackDamage;
                
                basePosition += 0.5f * forward;
            }
        }
        
        /// <summary>
        /// Blocks this attack for cooldown seconds, e.g. a cooldown of 10 gives a 10000 ms delay.
        /// </summary>
        private async Task Cooldown()
        {
            active = false;
            await Task.Delay((int)(cooldown * 1000));
            active = true;
        }
    }
}
