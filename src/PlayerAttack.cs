/*
 * Fires the held primary weapon on the Attack action. A press only counts when a primary is held
 * and the cooldown has run out. It then either spawns a projectile at once (instashot) or triggers
 * the attack animation, and SpawnProjectile is public so it can be called from outside. Each spawn
 * chains extra delayed shots for multishot, and GetPrimary/DropPrimary change the weapon and
 * announce it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PlayerAttack : MonoBehaviour
{
    /// <summary>
    /// Raised with the new stats on pickup, and with null on drop.
    /// </summary>
    public static Action<PrimaryStats> OnPrimaryChanged;

    PlayerInput playerInput;
    InputAction attack;
    /// <summary>
    /// Kept so OnDestroy can remove exactly this handler.
    /// </summary>
    Action<InputAction.CallbackContext> onAttack;

    bool canAttack = true;
    public PrimaryStats primary;
    [HideInInspector] public bool hasPrimary;

    public GameObject projectilePrefab;
    [SerializeField] Transform projectileSpawner;  

    void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        attack = playerInput.actions["Attack"];
    }
    private void OnEnable(){
        attack.Enable();
    }
    private void OnDisable(){
        attack.Disable();
    }

    void Start()
    {  
        // Starting the cooldown right after Attack makes canAttack false until the wait ends, so
        // repeated presses inside the window are ignored.
        attack.performed += onAttack = _ => {
            if (canAttack && hasPrimary){
                Attack();
                StartCoroutine(AttackCooldown());
            }
        };
    }

    void OnDestroy(){
        // The actions can outlive this player, so its handler goes with it.
        attack.performed -= onAttack;
    }

    IEnumerator AttackCooldown(){
        canAttack = false;
        // Shots per second are fireRate times the player's attack stat; fireRate 2 and attack 1.5
        // give a 1/3 second wait.
        yield return new WaitForSeconds(1 / (primary.fireRate * DataManager.Instance.PlayerData.attack));
        canAttack = true;
    }

    void Attack(){
        // With instashot the projectile spawns now; otherwise only the animation trigger is set
        // here.
        if (AbilityManager.HasAbility(AbilityType.instashot)){
            SpawnProjectile(true);
        } else {
            GetComponent<PlayerController>().animator.SetTrigger("Attack");
        }
    }

    public void SpawnProjectile(){ SpawnProjectile(true); }

    void SpawnProjectile(bool first){
        Vector3 spawnPos = projectileSpawner.position;
        Vector3 dir = GetComponent<PlayerController>().GetLookDirection(projectileSpawner.position).To2D();
        // Speed is a fifth of the weapon's projectileSpeed; 100 gives 20.
        float speed = 0.2f * primary.projectileSpeed;
        float damage = primary.damage * DataManager.Instance.PlayerData.damage;

        GameObject proj = Utils.SpawnProjectile(projectilePrefab, spawnPos, dir, speed, damage, FlipManager.flipped);
        // Projectile reads this static in its own Start, which runs after this call, so the new
        // projectile still picks it up. The value is shared by all projectiles.
        Projectile.particleType = primary.particleType;

        if (AbilityManager.HasAbility(AbilityType.cannon)){
            // The cannon ability enlarges the projectile and widens and thickens each child
            // particle system; every child must have a ParticleSystem.
            proj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            foreach (Transform t in proj.transform){
                ParticleSystem ps = t.GetComponent<ParticleSystem>();
                var shape = ps.shape;
                shape.radius = 1f;
                var emission = ps.emission;
                emission.rateOverTime = 3000;
            }
        }

        // Only the first shot starts a multishot chain; the extra shots pass false so they do not
        // chain again.
        if (!first) return;
        int multi = AbilityManager.AbilityCount(AbilityType.multishot);
        StartCoroutine(Multishot(multi));
    }

    /// <summary>
    /// Spawns one extra shot every 0.1 seconds, counting down; a count of 2 gives two more shots,
    /// 0.1 and 0.2 seconds after the first.
    /// </summary>
    IEnumerator Multishot(int count){
        if (count == 0) yield break;
        yield return new WaitForSeconds(0.1f);
        SpawnProjectile(false);
        StartCoroutine(Multishot(count - 1));
    }

    public void GetPrimary(PrimaryStats stats){
        hasPrimary = true;
        // The held stats are a fresh random variant scaled by the level multiplier, not the
        // pickup's own object.
        primary = stats.RandomVar(LevelManager.Multiplier);   
        OnPrimaryChanged?.Invoke(primary);
    }

    public void DropPrimary(){
        hasPrimary = false;
        primary = null;   
        OnPrimaryChanged?.Invoke(primary);
    }
}
