/*
 * Serializable weapon stats; RandomVar produces a new copy with randomly boosted values.
 */
using System;
using UnityEngine;

[Serializable]
public class PrimaryStats
{   
    public ParticleType particleType;
    public string itemName = "placeholder";
    public float damage = 100;
    public float fireRate = 2;
    public float projectileSpeed = 100;

    public PrimaryStats(string itemName, float damage, float fireRate, float projectileSpeed, ParticleType particleType){
        this.itemName = itemName;
        this.damage = damage;
        this.fireRate = fireRate;
        this.projectileSpeed = projectileSpeed;
        this.particleType = particleType;
    }

    /// <summary>
    /// Each stat gets its own roll: when Utils.RandomInt(0, 2) returns 0 the stat is scaled by the
    /// multiplier capped at 2, otherwise it is kept. Damage 100 with multiplier 3 becomes 200 or
    /// 100. The cap does not apply below 1, so a multiplier of 0.5 halves a rolled stat.
    /// </summary>
    public PrimaryStats RandomVar(float multiplier){
        float newDamage = damage * Math.Min((Utils.RandomInt(0, 2) == 0 ? multiplier : 1), 2);
        float newFireRate = fireRate * Math.Min((Utils.RandomInt(0, 2) == 0 ? multiplier : 1), 2);
        float newSpeed = projectileSpeed * Math.Min((Utils.RandomInt(0, 2) == 0 ? multiplier : 1), 2);
        return new PrimaryStats(itemName, newDamage, newFireRate, newSpeed, particleType);
    }
}
