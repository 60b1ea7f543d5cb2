/*
 * Tracks player health. Damage arrives from tagged triggers and collisions, is scaled by a random
 * crit, the level multiplier and difficulty, and is applied only while getDamage is on. Reaching
 * zero uses up a reborn ability or ends the game. Heal-over-time runs each physics step, and every
 * health change is broadcast through OnPlayerHit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerHit : MonoBehaviour
{
    /// <summary>
    /// Carries absolute health, not damage; listeners divide by maximum health themselves.
    /// </summary>
    public static System.Action<float> OnPlayerHit;

    public float health;
    float maxHealth;

    [SerializeField] DamageList damageList;
    [SerializeField] GameObject gameOverMenu;
    /// <summary>
    /// Also switched off by the Shield coroutine and by invincible levitation in PlayerController.
    /// </summary>
    public bool getDamage = true;

    void Start()
    {
        maxHealth = DataManager.Instance.PlayerData.health;
        health = maxHealth;
        OnPlayerHit?.Invoke(health);
    }

    private void FixedUpdate(){
        int HOT = AbilityManager.AbilityCount(AbilityType.HOT);
        if ( HOT> 0 && health < maxHealth){
            // Each HOT ability heals 0.1 percent of max health per step, capped at max; with 3 HOT
            // and 200 max health, 0.6 per step.
            health = Mathf.Min(health + HOT * (maxHealth / 1000f), maxHealth);
            OnPlayerHit?.Invoke(health);
        }
    }

    void GetHit(float damage, string source){

        float realDmg = damage;
        
        // Doubles the damage when Utils.RandomInt(0, 10) returns 0.
        if (Utils.RandomInt(0, 10) == 0){
            realDmg *= 2;
        }

        Difficulty difficulty = DataManager.Instance.PlayerOptions.difficulty;
        // Example: 10 base damage, multiplier 1.5 and hard give 30, or 60 on a crit; easy would
        // give 7.5 or 15.
        realDmg *= LevelManager.Multiplier;
        
        if (difficulty == Difficulty.hard){
            realDmg *= 2;
        } else if (difficulty == Difficulty.easy){
            realDmg *= 0.5f;
        }

        // No damage is taken while getDamage is off or on peaceful.
        health -= (getDamage && difficulty != Difficulty.peaceful ? realDmg : 0);

        if (health <= 0){
            // Reborn restores full health once and is removed, so a second death ends the game.
            if (AbilityManager.HasAbility(AbilityType.reborn)){
                health = maxHealth;
                AbilityManager.RemoveAbility(AbilityType.reborn);
            } else {
                GameOver();
            }
        }

        OnPlayerHit?.Invoke(health);
    }

    void OnTriggerEnter(Collider other){
        if (other.CompareTag("EnemyWeapon")){
            // The weapon collider is disabled so a single swing hits at most once.
            other.enabled = false;
            float damage = other.GetComponent<EnemyWeapon>().enemyBase.attackDamage;
            GetHit(damage, "Enemy");
        } else if (other.CompareTag("BossWeapon")){
            other.enabled = false;
            float damage = other.GetComponent<KnightWeapon>().blackKnight.attack1.attackDamage;
            GetHit(damage, "Boss (melee attack)");
        } else if (other.CompareTag("BossBody")){
            other.enabled = false;
            float damage = other.GetComponent<KnightBody>().blackKnight.attack3.attackDamage;
            GetHit(damage, "Boss (range attack)");
        } else if (other.CompareTag("Explosion")){
            // The damage value lives on the explosion's parent, and the trigger child is destroyed
            // after applying it so it hits only once.
            float damage = other.transform.parent.GetComponent<Explosion>().damage;
            GetHit(damage, "Boss (AOE attack)");
            Destroy(other.gameObject);
        } else if (other.CompareTag("EnemyProjectile")){
            float damage = other.GetComponent<EnemyProjectile>().damage;
            GetHit(damage, "EnemyProjectile");
            Destroy(other.gameObject);
        }
    }

    void OnCollisionEnter(Collision other){
        if (other.collider.CompareTag("CannonProjectile")){
            // A cannon projectile only hurts above speed 2, but it is destroyed either way.
            if (other.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 2){
                GetHit(damageList.cannonDamage, "Cannon projectile");
            }
            Destroy(other.gameObject);
        }
        else if (other.collider.CompareTag("AcidDrop")){
            GetHit(damageList.acidDropDamage, "Acid drop");            
            Destroy(other.gameObject);
        }
    }

    void OnTriggerStay(Collider other){
        if (other.CompareTag("AcidPool")){
            // Damages on every physics step spent inside the pool.
            GetHit(damageList.acidPoolDamage, "Acid pool");
        }
    }

    void GameOver(){
        Debug.Log("Game over.");
        // Stops time, restores the normal view, shows the game-over menu, and blocks the pause
        // toggle.
        Time.timeScale = 0;
        FlipManager.Flip(Perspective.Normal);
        gameOverMenu.SetActive(true);
        PauseManager.active = false;
    }

    public IEnumerator Shield(float delay){
        // If damage is already off, the shield does nothing, so its end cannot turn damage back on
        // during another protection.
        if (!getDamage) yield break;
        getDamage = false;
        yield return new WaitForSeconds(delay);
        getDamage = true;
    }
}
