// Drives the start's own scenes through the stand-in host, as a player does with typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    static readonly string saves = Path.Combine(Path.GetTempPath(), "program-tests");

    /// <summary>A new game: an empty save folder, a fixed random seed, the Menu loaded.</summary>
    public static void Start()
    {
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
        Application.persistentDataPath = saves;
        Random.InitState(1);
        Commands.Start();
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Commands.Run(command);
    }

    /// <summary>From the menu at a difficulty (steps from normal), through the lobby's cave, into level 1.</summary>
    public static void StartRun(int difficultySteps = 0)
    {
        Do("click MainMenu GoOptions");
        for (int i = 0; i < Math.Abs(difficultySteps); i++)
            Do(difficultySteps > 0 ? "click Options UpDiff" : "click Options DownDiff");
        Do("click Options GoMenu", "click MainMenu GoLobby", "value Movement 0 1", "wait 2");
        Assert.Equal("Level", Host.scene);
        Do("wait 0.1");
    }

    public static GameObject Find(string name) => Host.Objects().FirstOrDefault(o => o.activeInHierarchy && o.name == name);
    public static int Count(string name) => Host.Objects().Count(o => o.activeInHierarchy && o.name == name);
    public static T Find<T>() where T : Object => Object.FindAnyObjectByType<T>();
    public static GameObject Player => Find("Player");
    public static PlayerHit Hit => Find<PlayerHit>();
    public static PlayerAttack Attack => Find<PlayerAttack>();

    public static void Teleport(Vector3 position) => Player.GetComponent<Rigidbody>().position = position;

    public static void Aim(Vector3 at)
    {
        Vector3 pixel = Find<Camera>().WorldToScreenPoint(at);
        Do(FormattableString.Invariant($"value MousePosition {pixel.x} {pixel.y}"));
    }

    /// <summary>Waits, a frame at a time, until such an object is there; fails after that many seconds.</summary>
    public static GameObject Await(string name, Func<Vector3, bool> where = null, float seconds = 10f)
    {
        GameObject found = null;
        for (float t = 0f; t < seconds && found == null; t += 0.02f)
        {
            Do("wait 0.02");
            found = Host.Objects().FirstOrDefault(o => o.activeInHierarchy && o.name == name && (where == null || where(o.transform.position)));
        }
        return found ?? throw new Xunit.Sdk.XunitException(name + " never came");
    }

    static (int, int) Cell(Vector3 at) => ((int)Math.Round(at.x / ObjectSpawner.grid.cellSize), (int)Math.Round(at.z / ObjectSpawner.grid.cellSize));

    /// <summary>A floor cell that nothing was placed on.</summary>
    public static bool Free(Vector3 at)
    {
        var (x, z) = Cell(at);
        MapGrid grid = ObjectSpawner.grid;
        return x >= 0 && z >= 0 && x < grid.width && z < grid.height && !grid.IsBlocked(x, z) && !Host.Objects().Any(o => o.transform.parent?.name == "Map" && !o.CompareTag("MeshDisplay") && Cell(o.transform.position) == (x, z));
    }

    /// <summary>Stands at the start of four free cells that end at a block toward +x, and returns the block's place.</summary>
    public static Vector3 StandInCorridor()
    {
        MapGrid grid = ObjectSpawner.grid;
        Vector3 start = Enumerable.Range(0, grid.width * grid.height - 4).Select(i => grid.CellPosition(i % grid.width, i / grid.width))
            .First(at => Enumerable.Range(0, 4).All(i => Free(at + new Vector3(i * grid.cellSize, 0f, 0f))) && grid.IsBlocked(Cell(at).Item1 + 4, Cell(at).Item2));
        Teleport(start);
        return start + new Vector3(4f * grid.cellSize, 0f, 0f);
    }

    /// <summary>The ability taken as its card's click takes it; the next map follows.</summary>
    public static void Take(string ability)
    {
        var manager = Find<AbilityManager>();
        manager.SelectAbility(manager.GetPossible(8).First(a => a.abilityName == ability));
        Do("wait 0.1");
    }

    /// <summary>A trap door with a free cell behind it (+z), to push; maps where there is none are left by the exit.</summary>
    public static GameObject DoorToPush()
    {
        while (true)
        {
            GameObject door = Host.Objects().FirstOrDefault(o => o.name == "TrapDoor" && Free(o.transform.position + new Vector3(0f, 0f, 2f)));
            if (door != null) return door;
            Take(Find<AbilityManager>().GetPossible(1)[0].abilityName);
        }
    }

    /// <summary>A staff from the nearest barrel, taken where it comes out.</summary>
    public static void TakeStaff()
    {
        Teleport(Find("Barrel").transform.position);
        Do("wait 0.1", "press Interact", "wait 0.1");
    }

    /// <summary>Stands in an acid pool for that long; what each hit took from the health.</summary>
    public static List<float> StandInAcid(float seconds)
    {
        var taken = new List<float>();
        Teleport(Await("AcidPool", Free).transform.position);
        float last = Hit.health;
        Action<float> hit = health => { taken.Add(last - health); last = health; };
        PlayerHit.OnPlayerHit += hit;
        Do(FormattableString.Invariant($"wait {seconds}"));
        PlayerHit.OnPlayerHit -= hit;
        return taken;
    }

    /// <summary>Turns to the target, then stands where the shot leaves right at it, and attacks once.</summary>
    public static void ShootAt(GameObject target)
    {
        Aim(target.transform.position);
        Do("wait 0.2");
        Teleport(target.transform.position - (Find("ProjectileSpawner").transform.position - Player.transform.position));
        Do("press Attack", "wait 1");
    }
}
