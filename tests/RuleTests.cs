/*
 * Drives the game through the Game and Host helpers to check its gameplay rules. Each scenario
 * first resets with Game.Start and begins a run with Game.StartRun, sometimes passing an integer.
 * It then takes abilities or a staff, feeds scripted input as strings such as "wait 0.3" or "press
 * Attack" to Game.Do, and asserts on the damage values returned by StandInAcid, on scene objects,
 * and on the static AbilityManager queries.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// The expected damage values are float products that need not be exact, so they are compared
    /// within 0.001.
    /// </summary>
    static bool Near(float value, float expected) => Math.Abs(value - expected) < 1e-3f;

    [Fact]
    public void DamageScalesByDifficultyLevelAndCritAndIsNoneOnPeaceful()
    {
        Game.Start();
        Game.StartRun(2);
        Game.Take("Bounce");
        var taken = Game.StandInAcid(0.8f);
        // Each hit must equal one of the two products, 1.1 or 2.2.
        Assert.All(taken, d => Assert.True(Near(d, 0.5f * 1.1f * 2f) || Near(d, 0.5f * 1.1f * 4f)));
        // The threshold of 2 lies between 1.1 and 2.2, so these two lines require at least one hit
        // of each kind within 0.8 seconds.
        Assert.Contains(taken, d => d > 2f);
        Assert.Contains(taken, d => d < 2f);

        Game.Start();
        Game.StartRun(-1);
        Assert.All(Game.StandInAcid(0.4f), d => Assert.True(Near(d, 0.25f) || Near(d, 0.5f)));
        Game.Start();
        Game.StartRun(-2);
        // With -2 every hit must be exactly zero.
        Assert.All(Game.StandInAcid(0.4f), d => Assert.Equal(0f, d));
    }

    [Fact]
    public void ShieldKeepsDamageOffForFiveSecondsAStackOnEachMap()
    {
        Game.Start();
        Game.StartRun();
        Game.Take("Shield");
        Game.Take("Shield");
        Game.Do("wait 6");
        Game.Take("Shield");
        // Damage is expected to resume 15 seconds after the third take.
        float unshielded = Time.time + 15f;
        Assert.All(Game.StandInAcid(1f), d => Assert.Equal(0f, d));
        // Invariant formatting keeps a decimal point in the number that Game.Do parses. The wait
        // stops half a second before the deadline, so the one-second stand that follows crosses
        // it.
        Game.Do(FormattableString.Invariant($"wait {unshielded - Time.time - 0.5f}"));
        Assert.Contains(Game.StandInAcid(1f), d => d > 0f);
    }

    [Fact]
    public void InvincibleLevitationHealingOverTimeAndRebornOnceBeforeGameOver()
    {
        Game.Start();
        Game.StartRun();
        foreach (string ability in new[] { "Invincibility", "Healing", "Reborn" })
            Game.Take(ability);
        // The 100-step bound ends the loop even if reborn is never used up.
        for (int i = 0; i < 100 && AbilityManager.HasAbility(AbilityType.reborn); i++)
            Game.StandInAcid(0.1f);
        Assert.False(AbilityManager.HasAbility(AbilityType.reborn));
        // Using up reborn must not produce the GameOver object.
        Assert.Null(Game.Find("GameOver"));
        Game.StandInAcid(0.5f);
        Game.Do("press Levitate");
        var levitating = Game.StandInAcid(1f);
        // Values below zero are allowed while levitating, and at least one is required.
        Assert.All(levitating, d => Assert.True(d <= 0f));
        Assert.Contains(levitating, d => d < 0f);
        Game.Do("release Levitate");
        Game.StandInAcid(6f);
        Assert.NotNull(Game.Find("GameOver"));
    }

    [Fact]
    public void HeldAbilitiesAreNotOfferedUnlessStackableAndTheOldestGoesPastThree()
    {
        Game.Start();
        Game.StartRun();
        var manager = Game.Find<AbilityManager>();
        Game.Take("Bounce");
        Game.Take("Multishot");
        var offered = manager.GetPossible(8).Select(a => a.abilityName).ToList();
        // Eight are asked for but seven come back, because the held Bounce is left out while
        // Multishot is still offered.
        Assert.Equal(7, offered.Count);
        Assert.DoesNotContain("Bounce", offered);
        Game.Take("Multishot");
        // Taking a fourth ability removes the oldest one, Bounce, and the display keeps the
        // remaining icons in the order they were taken.
        Game.Take("Cannon");
        Assert.False(AbilityManager.HasAbility(AbilityType.bounce));
        Assert.Equal(2, AbilityManager.AbilityCount(AbilityType.multishot));
        var icons = Game.Find("AbilityDisplay").transform.Cast<Transform>().Select(t => t.GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { "Multishot icon", "Multishot icon", "Cannon icon" }, icons);
    }

    [Fact]
    public void InstashotMultishotBounceAndCannonChangeTheShot()
    {
        Game.Start();
        Game.StartRun(-2);
        Game.TakeStaff();
        Game.Take("Bounce");
        Game.Take("Instashot");
        Game.Aim(Game.StandInCorridor());
        Game.Do("wait 0.3", "press Attack");
        Assert.Equal(1, Game.Count("Projectile"));
        Game.Teleport(ObjectSpawner.entryPortalPosition);
        Game.Do("wait 0.5");
        // After the teleport, the projectile's x velocity is expected to have turned negative.
        Assert.True(Game.Find("Projectile").GetComponent<Rigidbody>().velocity.x < 0f);
        Game.Take("Multishot");
        Game.Do("wait 5");
        Game.Aim(Game.StandInCorridor());
        Game.Do("wait 0.3", "press Attack");
        Assert.Equal(1, Game.Count("Projectile"));
        Game.Do("wait 0.1");
        // The second Multishot projectile appears 0.1 seconds after the first.
        Assert.Equal(2, Game.Count("Projectile"));
        Game.Take("Cannon");
        Game.Do("wait 5");
        Host.Press("Attack");
        Assert.Equal(1.5f, Game.Find("Projectile").transform.localScale.x);
    }

    [Fact]
    public void AStaffLyingUnderAHeldOneIsTakenOnceThatIsDropped()
    {
        Game.Start();
        Game.StartRun();
        Game.TakeStaff();
        PrimaryStats first = Game.Attack.primary;
        Game.TakeStaff();
        Assert.Same(first, Game.Attack.primary);
        // The second staff is not taken and stays in the scene as the only PrimaryItem.
        Assert.Single(Host.Objects(), o => o.CompareTag("PrimaryItem"));
        Game.Do("press Drop", "wait 0.1");
        Assert.True(Game.Attack.hasPrimary);
        Assert.NotSame(first, Game.Attack.primary);
        Assert.DoesNotContain(Host.Objects(), o => o.CompareTag("PrimaryItem"));
    }

    [Fact]
    public void CoinPileStaysShutWhileItsTrapDoorMovedLessThanHalfAUnit()
    {
        Game.Start();
        Game.StartRun();
        GameObject door = Game.DoorToPush(), pile = door.GetComponent<TrapDoor>().coinPile;
        float shut = door.transform.position.z;
        Game.Teleport(door.transform.position + new Vector3(0f, 0f, 1f));
        Game.Do("value Movement 0 -1", "wait 0.3", "value Movement 0 0", "wait 0.5");
        Assert.InRange(shut - door.transform.position.z, 0.2f, 0.5f);
        // The comparison uses Unity's overloaded null check, which also counts a destroyed object
        // as null. Assert.NotNull would not.
        Assert.True(pile != null);
        Assert.Equal(0, DataManager.Instance.PlayerData.points);
    }
}
