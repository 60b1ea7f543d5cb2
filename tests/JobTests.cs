/*
 * Plays the game from a fresh start, one test per job, by typing commands through the Game helpers
 * and then reading live objects, Time.timeScale, static managers and the saved data. Each test
 * begins with Game.Start, which deletes the save folder, seeds the random generator with 1 and
 * loads the menu, so tests begin without earlier saves; the assembly turns off parallel runs
 * because all tests drive the same host. Commands are "click Object Handler", "press Action",
 * "release Action", "value Input x y" and "wait seconds". Calling Commands.Start again without
 * Game.Start restarts the game with the save folder kept, which is how the tests check that
 * something was saved.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the game, played from the start.</summary>
public class JobTests
{
    /// <summary>
    /// Game.Find gives null when no active object has that name, so a missing object ends the test
    /// with a NullReferenceException rather than an assertion message.
    /// </summary>
    static string Text(string name) => Game.Find(name).GetComponent<TextMeshProUGUI>().text;
    static readonly Vector3 middle = new(14f, 0f, 14f);

    [Fact]
    public void MainMenuOpensItsPanelsAndQuits()
    {
        Game.Start();
        Game.Do("click MainMenu GoBindings");
        Assert.Null(Game.Find("MainMenu"));
        Game.Do("click Bindings GoMenu", "click MainMenu GoOptions");
        Assert.NotNull(Game.Find("Options"));
        Game.Do("click Options GoMenu", "click MainMenu QuitGame");
        Assert.True(Host.quit);
        Assert.Null(Game.Find("Burst"));
    }

    [Fact]
    public void DifficultyStepsWithinPeacefulToHardAndIsSaved()
    {
        Game.Start();
        Game.Do("click MainMenu GoOptions");
        Assert.Equal("normal", Text("Difficulty"));
        Game.Do("click Options UpDiff", "click Options UpDiff");
        Assert.Equal("hard", Text("Difficulty"));
        Game.Do("click Options DownDiff", "click Options DownDiff", "click Options DownDiff", "click Options DownDiff");
        Assert.Equal("peaceful", Text("Difficulty"));
        Game.Do("click Options UpDiff");
        // Commands.Start without Game.Start keeps the save folder, so the difficulty read after
        // the restart comes from the save: one step up from peaceful, which is easy.
        Commands.Start();
        Assert.Equal(Difficulty.easy, DataManager.Instance.PlayerOptions.difficulty);
    }

    [Fact]
    public void NoticeShowsOnTheFirstStartOnly()
    {
        Game.Start();
        Assert.NotNull(Game.Find("Notice"));
        // The save folder from the first start is kept here, so this start is no longer the first
        // one.
        Commands.Start();
        Assert.Null(Game.Find("Notice"));
    }

    [Fact]
    public void LobbyPausesShowsCoinsAndItsCaveStartsARun()
    {
        Game.Start();
        Game.Do("click MainMenu GoLobby", "press Pause");
        Assert.Equal(0f, Time.timeScale);
        Game.Do("click PauseMenu GoMenu", "click MainMenu GoLobby", "wait 0.1");
        Assert.Equal("Lobby", Host.scene);
        Assert.Equal("0", Text("Coins"));
        // Holding Movement at (0, 1) for two seconds walks into the lobby's cave, as Game.StartRun
        // does.
        Game.Do("value Movement 0 1", "wait 2");
        Assert.Equal("Level", Host.scene);
    }

    [Fact]
    public void PauseFreezesTheLevelAndItsMenuResumesOrLeaves()
    {
        Game.Start();
        Game.StartRun();
        Vector3 at = Game.Player.transform.position;
        Game.Do("press Pause", "value Movement 1 1", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        // Assert.Equal on Vector3 goes through its Equals, which in these stubs allows a squared
        // difference below 1e-10, so any real drift while paused fails.
        Assert.Equal(at, Game.Player.transform.position);
        Game.Do("press Pause");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Game.Find("PauseMenu"));
        Game.Do("press Pause", "click PauseMenu Resume");
        Assert.Equal(1f, Time.timeScale);
        // Leaving a paused level must set the time scale back to 1, or the lobby would stay
        // frozen.
        Game.Do("press Pause", "click PauseMenu GoLobby");
        Assert.Equal("Lobby", Host.scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PlayerMovesTurnsToTheMouseJumpsAndLevitatesOnMana()
    {
        Game.Start();
        Game.StartRun();
        Transform player = Game.Player.transform;
        Game.Aim(middle);
        Game.Do("wait 0.3");
        // Game.Aim turns the world point into a screen pixel through the camera and sets
        // MousePosition. A dot product above 0.95 allows about 18 degrees between the facing and
        // the flat direction to the point.
        Assert.True(Vector3.Dot(player.forward, Utils.Direction(player.position, middle).To2D().normalized) > 0.95f);
        Vector3 facing = player.forward;
        Game.Do("value MousePosition 0 0", "wait 0.3");
        Assert.Equal(facing, player.forward);
        Vector3 from = player.position;
        Game.Do("value Movement 1 1", "wait 0.5", "value Movement 0 0");
        Assert.True(Vector3.Distance(from, player.position) > 0.5f);

        FlipManager.Flip(Perspective.Flipped);
        MapGrid grid = ObjectSpawner.grid;
        // Indices run from grid.width, so row 0 is skipped and the row below (z - 1) always
        // exists. For width 10 and cell size 2, i = 13 gives cell (3, 1) at CellPosition(3, 1),
        // and the blocked-cell check reads (3, 0). The x cell here comes from (int) truncation,
        // unlike Game.Cell, which rounds.
        Game.Teleport(Enumerable.Range(grid.width, grid.width * (grid.height - 1)).Select(i => grid.CellPosition(i % grid.width, i / grid.width))
            .First(at => Game.Free(at) && grid.IsBlocked((int)(at.x / grid.cellSize), (int)(at.z / grid.cellSize) - 1)));
        Game.Aim(new Vector3(0f, 0f, 14f));
        Game.Do("wait 1");
        // In the flipped view the test measures height along z, so the jump and the levitation are
        // checked against this z.
        float ground = player.position.z;
        Game.Do("press Jump", "wait 0.3");
        Assert.True(player.position.z > ground + 0.3f);
        Game.Do("wait 3", "press Levitate", "wait 1");
        float mana = Game.Player.GetComponent<PlayerController>().mana;
        Assert.True(mana < 90f);
        Assert.True(player.position.z > ground + 0.5f);
        // The mana bar is the mana divided by 100, compared to two decimals: 85 mana gives 0.85.
        Assert.Equal(mana / 100f, Game.Find("Mana").GetComponent<Slider>().value, 2);
        Game.Do("release Levitate", "wait 0.3", "press Jump", "wait 0.1");
        Assert.True(Game.Player.GetComponent<Rigidbody>().velocity.z < 0f);
        Game.Do("wait 4");
        // Four seconds after levitating, the mana must be back to exactly 100.
        Assert.Equal(100f, Game.Player.GetComponent<PlayerController>().mana);
    }

    [Fact]
    public void BarrelLetsOutAStaffThatIsTakenShownInHandAndDropped()
    {
        Game.Start();
        Game.StartRun();
        GameObject barrel = Game.Find("Barrel");
        Game.TakeStaff();
        // The held reference is compared with == rather than Assert.Null, so the check relies on
        // UnityEngine.Object's equality, which treats a destroyed object as null.
        Assert.True(barrel == null);
        // The held staff names the object shown in hand as "<itemName> in hand".
        string staff = Game.Attack.primary.itemName;
        Assert.NotNull(Game.Find(staff + " in hand"));
        Game.Do("press Drop");
        Assert.False(Game.Attack.hasPrimary);
        Assert.Null(Game.Find(staff + " in hand"));
    }

    [Fact]
    public void AttackFiresTheStaffsElementTowardTheMouseOncePerCooldown()
    {
        Game.Start();
        Game.StartRun();
        Game.TakeStaff();
        // StandInCorridor scans cells row by row for the first one whose next three cells toward
        // +x are free and whose cell four along is blocked. It puts the player on that first cell
        // and returns the blocked cell's position, which is 4 × cellSize along +x.
        Vector3 target = Game.StandInCorridor();
        Game.Aim(target);
        Game.Do("wait 0.3", "press Attack");
        // The projectile does not exist right after the press; it must appear within the next 0.2
        // seconds.
        Assert.Equal(0, Game.Count("Projectile"));
        Game.Do("wait 0.2");
        GameObject shot = Game.Find("Projectile");
        ParticleType element = Game.Attack.primary.particleType;
        // The projectile's children are expected in ParticleType order: the child at the element's
        // enum value is the active one.
        Assert.True(shot.transform.GetChild((int)element).gameObject.activeSelf);
        Assert.Equal(element.ToString(), shot.GetComponent<MeshRenderer>().material.name.ToLower());
        // A normalized x above 0.9 keeps the flight within about 26 degrees of +x, toward the
        // blocked cell.
        Assert.True(shot.GetComponent<Rigidbody>().velocity.normalized.x > 0.9f);
        Game.Do("press Attack", "wait 0.2");
        // A second press within the cooldown must not create another projectile.
        Assert.DoesNotContain(Host.Objects(), o => o.name == "Projectile" && o != shot);
        Game.Do("wait 2");
        Assert.Equal(0, Game.Count("Projectile"));
    }

    [Fact]
    public void HazardsHurtTheHpBarFollowsAndNoHealthEndsTheRun()
    {
        Game.Start();
        // Two steps up from normal, the hard difficulty as the difficulty test reads it.
        Game.StartRun(2);
        Game.Teleport(Game.Await("AcidPool", Game.Free).transform.position);
        Game.Do("wait 0.1");
        float health = Game.Hit.health;
        Assert.True(health < 100f);
        // The HP bar is the health divided by 100, to three decimals.
        Assert.Equal(health / 100f, Game.Find("HP").GetComponent<Slider>().value, 3);
        Game.Do("wait 5");
        Assert.NotNull(Game.Find("GameOver"));
        Assert.Equal(0f, Time.timeScale);
        Game.Do("press Pause");
        // On the game-over screen a Pause press must not set the time scale back.
        Assert.Equal(0f, Time.timeScale);
        Game.Do("click GameOver GoLobby");
        Assert.Equal("Lobby", Host.scene);
    }

    [Fact]
    public void ExitPortalOffersAbilitiesAndTheChoiceBuildsTheNextMap()
    {
        Game.Start();
        Game.StartRun();
        Game.Teleport(Game.Find("ExitPortal").transform.position);
        Game.Do("wait 0.1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(3, Game.Count("AbilityCard"));
        // The second AbilityCard in Host.Objects order is taken as the card that "AbilityCard#2"
        // names.
        Ability chosen = Host.Objects().Where(o => o.name == "AbilityCard").ElementAt(1).GetComponent<AbilityContainer>().ability;
        Game.Do("click AbilityCard#2 OnClick", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, Game.Count("AbilityCard"));
        Assert.Same(chosen.icon, Game.Find("Image").GetComponent<Image>().sprite);
        Assert.Equal(2, LevelManager.CurrentLevel);
        // After choosing, the player must stand within 0.1 of the new map's entry portal.
        Assert.True(Vector3.Distance(ObjectSpawner.entryPortalPosition, Game.Player.transform.position) < 0.1f);
    }

    [Fact]
    public void EachMapIsTheNextLevelAndEveryFifthIsTheBossLevel()
    {
        Game.Start();
        Game.StartRun();
        Assert.Equal("1", Text("Level"));
        Assert.Equal(1f, LevelManager.Multiplier);
        foreach (string ability in new[] { "Bounce", "Cannon", "Reborn", "Healing" })
            Game.Take(ability);
        Assert.Equal("5", Text("Level"));
        // The multiplier goes from 1 at level 1 to 1.4 at level 5.
        Assert.Equal(1.4f, LevelManager.Multiplier, 4);
        Assert.NotNull(Game.Find("Black Knight"));
        GameObject exit = Game.Find("ExitPortal");
        // On the boss level the exit starts hidden, and touching it must not pause the game for
        // ability cards.
        Assert.False(exit.GetComponent<MeshRenderer>().enabled);
        Game.Teleport(exit.transform.position);
        Game.Do("wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        FlipManager.Flip(Perspective.Flipped);
        Game.Do("press Levitate", "wait 0.5");
        // On this level the test expects a half-second levitation to leave the mana at 99 or more.
        Assert.True(Game.Player.GetComponent<PlayerController>().mana >= 99f);
    }

    [Fact]
    public void CannonsFireAcidLeavesPoolsAndAFlipClearsDropsAndPools()
    {
        Game.Start();
        Game.StartRun();
        Game.Await("CannonProjectile");
        Game.Await("AcidPool");
        Game.Await("AcidDrop");
        // Every pool and drop is collected before the flip. After one frame, each one must compare
        // equal to null, that is, be destroyed.
        var acid = Host.Objects().Where(o => o.name is "AcidPool" or "AcidDrop").ToList();
        FlipManager.Flip(Perspective.Flipped);
        Game.Do("wait 0.02");
        Assert.All(acid, o => Assert.True(o == null));
    }

    [Fact]
    public void PushedTrapDoorOpensItsCoinPileForSavedPoints()
    {
        Game.Start();
        Game.StartRun();
        // DoorToPush may take abilities and move on through maps until some door has a free cell 2
        // units toward +z.
        GameObject door = Game.DoorToPush(), pile = door.GetComponent<TrapDoor>().coinPile;
        Game.Teleport(door.transform.position + new Vector3(0f, 0f, 1f));
        Game.Do("value Movement 0 -1", "wait 1", "value Movement 0 1", "wait 0.6", "value Movement 0 -1", "wait 1.2");
        // The coins from the pile are 10 times the multiplier, cut to an integer: 10 at multiplier
        // 1 and 14 at 1.4.
        int points = (int)(10f * LevelManager.Multiplier);
        Assert.True(pile == null);
        Assert.Equal(points.ToString(), Text("Coins"));
        Commands.Start();
        Assert.Equal(points, DataManager.Instance.PlayerData.points);
    }

    [Fact]
    public void BlackKnightFightsHidesBehindDragonsAndItsDeathOpensTheExit()
    {
        Game.Start();
        // Two steps down from normal, which the difficulty test reads as peaceful.
        Game.StartRun(-2);
        void ToTheKnight()
        {
            // A staff and four abilities lead from level 1 to the boss level 5.
            Game.TakeStaff();
            foreach (string ability in new[] { "Healing", "Shield", "Reborn", "Instashot" })
                Game.Take(ability);
        }
        ToTheKnight();
        // A run left while dragons fly: the next fight's dragons still count from none.
        for (int i = 0; i < 30 && Game.Find("Dragon") == null; i++) Game.ShootAt(Game.Find("Black Knight"));
        // The lobby's cave is walked into again for 2.1 seconds to start a new run.
        Game.Do("press Pause", "click PauseMenu GoLobby", "wait 0.1", "value Movement 0 1", "wait 2.1");
        ToTheKnight();
        GameObject knight = Game.Find("Black Knight"), exit = Game.Find("ExitPortal");
        int hits = 0, deaths = 0;
        // The handlers go on static events, so they are removed in finally; if they were left on,
        // they would go on counting after this test.
        Action<float> hit = _ => hits++;
        Action died = () => deaths++;
        PlayerHit.OnPlayerHit += hit;
        BlackKnight.OnDeath += died;
        try
        {
            Vector3 player = Game.Player.transform.position, from = knight.transform.position;
            Game.Do("wait 1");
            Assert.True(Vector3.Distance(knight.transform.position, player) < Vector3.Distance(from, player));
            // The player stands 1.5 units in front of the knight, so the knight's attacks can
            // reach within two seconds.
            Game.Teleport(knight.transform.position + 1.5f * knight.transform.forward);
            Game.Do("wait 2");
            Assert.True(hits > 0);
            // Game.ShootAt aims, then moves the player by the target's position minus the
            // spawner's offset from the player, so the shot starts at the target. If the spawner
            // is 1 unit ahead of the player and the target is at (5, 0, 5), the player moves to
            // (4, 0, 5) facing it. Shots stop once a dragon appears, at most 30 times.
            for (int i = 0; i < 30 && Game.Find("Dragon") == null; i++) Game.ShootAt(knight);
            Assert.True(FlipManager.flipped);
            Assert.False(knight.activeSelf);
            Assert.NotNull(Game.Find("Dragon"));
            Game.Await("DragonShot");
            // Each pass shoots the first dragon found, until none are left or 30 shots have been
            // fired.
            for (int i = 0; i < 30 && Game.Find("Dragon") is GameObject dragon; i++) Game.ShootAt(dragon);
            Assert.False(FlipManager.flipped);
            Assert.True(knight.activeSelf);
            Assert.Equal(0, Game.Count("DragonShot"));
            for (int i = 0; i < 30 && !exit.GetComponent<MeshRenderer>().enabled; i++) Game.ShootAt(knight);
            Assert.True(exit.GetComponent<MeshRenderer>().enabled);
            Game.ShootAt(knight);
            // One more shot after the exit shows must bring exactly one OnDeath.
            Assert.Equal(1, deaths);
        }
        finally
        {
            PlayerHit.OnPlayerHit -= hit;
            BlackKnight.OnDeath -= died;
        }
    }

    [Fact]
    public void CamerasSwitchWithTheView()
    {
        Game.Start();
        Game.StartRun();
        // Game.Find<Camera> is expected to see only the camera in use for the current view.
        Assert.Equal("Camera", Game.Find<Camera>().name);
        FlipManager.Flip(Perspective.Flipped);
        Assert.Equal("SideCamera", Game.Find<Camera>().name);
        FlipManager.Flip(Perspective.Toggle);
        Assert.Equal("Camera", Game.Find<Camera>().name);
    }
}
