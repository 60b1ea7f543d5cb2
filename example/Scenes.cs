// The host's part of the game: the scenes Menu, Lobby and Level and their prefabs, built from the game's own
// classes with the values that Unity's inspector holds.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects from scratch when Host loads its name, wiring fields by name as the
/// inspector would.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// PlayerController's floorMask is built as 1 &lt;&lt; 6 from this constant, so the floor tiles
    /// and that mask stay on the same layer.
    /// </summary>
    const int FloorLayer = 6;
    /// <summary>
    /// The action names shared by the player's PlayerInput and the pause manager's PlayerInput.
    /// </summary>
    static readonly string[] actions = { "Movement", "MousePosition", "Levitate", "Jump", "Attack", "Interact", "Drop", "Pause" };

    public static void Register()
    {
        // Only names are mapped to builders here; nothing is built until a scene of that name
        // loads.
        Host.scenes["Menu"] = Menu;
        Host.scenes["Lobby"] = Lobby;
        Host.scenes["Level"] = Level;
    }

    static void Menu()
    {
        // DataManager survives loads and destroys later copies, so reloading Menu makes a second
        // one that removes itself.
        Add<DataManager>(new GameObject("DataManager"));
        // The text is only the visible label; the click command finds objects by name and calls
        // methods on them, not by these words.
        GameObject main = UI("MainMenu", null, "Play | Bindings | Options | Quit");
        GameObject bindings = UI("Bindings", null, "Move WASD, aim mouse, Attack click, Interact E, Drop Q, Jump space, Levitate shift, Pause esc | Back");
        GameObject options = UI("Options", null, "Difficulty: Up | Down | Back");
        GameObject notice = Hidden(UI("Notice", null, "Progress is saved on this computer."));
        // Fields are given as name-then-value pairs; here MainMenu's bindingMenu and settingsMenu
        // point at the two submenus built above.
        Add<MainMenu>(main, "bindingMenu", bindings, "settingsMenu", options);
        Add<NoticePanel>(main, "noticePanel", notice);
        Add<BindMenu>(bindings, "mainMenu", main);
        Add<Options>(options, "mainMenu", main);
        // The Difficulty label is a child of options, so it shows only while that menu is active.
        Add<DifficultySetter>(options, "difficultyText", UI("Difficulty", options.transform, "").GetComponent<TextMeshProUGUI>());
        // The submenus are hidden only after their components are wired, so the main menu shows
        // alone at start.
        bindings.SetActive(false);
        options.SetActive(false);
        new GameObject("Burst", typeof(ParticleSystem), typeof(Burst));
    }

    static void Lobby()
    {
        // The camera sits 20 units up and, through Camera's rotation, looks straight down on the
        // lobby.
        Camera("Camera", new Vector3(0f, 20f, 0f));
        // A unit box scaled to 20 by 1 by 20 at height -0.5 puts the floor's top at zero; the
        // MeshDisplay tag keeps it out of Show.
        GameObject floor = Box(Obj("Floor", null, new Vector3(0f, -0.5f, 0f), "MeshDisplay"), Vector3.zero, Vector3.one, false);
        floor.layer = FloorLayer;
        floor.transform.localScale = new Vector3(20f, 1f, 20f);
        Player();
        // The cave's trigger box is 4 wide and 1 deep, centred half a unit up and 8 units ahead of
        // the middle.
        Add<Cave>(Box(Obj("Cave", null, new Vector3(0f, 0f, 8f), "Cave"), new Vector3(0f, 0.5f, 0f), new Vector3(4f, 1f, 1f), true));
        Pause<LobbyMenu>("Paused: Resume | Menu | Quit");
        // A null value fills counterText with the Coins object's own TextMeshProUGUI, which UI
        // added because the text is empty rather than null.
        Add<CoinCounter>(UI("Coins", null, ""), "counterText", null);
    }

    static void Level()
    {
        GameObject player = Player();
        // The player's projectile has gravity off and a 0.3 solid box.
        GameObject projectile = Prefab(Obj("Projectile", null, Vector3.zero, "Projectile"));
        Add<Rigidbody>(projectile, "useGravity", false);
        Box(projectile, Vector3.zero, 0.3f * Vector3.one, false);
        Add<MeshRenderer>(projectile);
        // The materials go in the order Fire, Water, Arcane, and each element gets an inactive
        // ParticleSystem child of the same name.
        Add<Projectile>(projectile, "materials", new[] { Named<Material>("Fire"), Named<Material>("Water"), Named<Material>("Arcane") });
        foreach (string element in new[] { "Fire", "Water", "Arcane" })
            Add<ParticleSystem>(Obj(element, projectile.transform, Vector3.zero)).gameObject.SetActive(false);
        // The spawner is a child 0.5 up and 0.8 ahead of the player, so it moves and turns with
        // the player.
        Add<PlayerAttack>(player, "projectilePrefab", projectile, "projectileSpawner", Obj("ProjectileSpawner", player.transform, new Vector3(0f, 0.5f, 0.8f)).transform);
        // Hidden returns the GameObject of the LevelMenu component, so gameOverMenu gets the
        // hidden GameOver object itself.
        Add<PlayerHit>(player, "damageList", ScriptableObject.CreateInstance<DamageList>(), "gameOverMenu", Hidden(Add<LevelMenu>(UI("GameOver", null, "Game over: Lobby | Menu | Quit"))));
        var displays = new List<GameObject>();
        // Each display is named after its staff plus " in hand", which is how Show picks out the
        // one shown; all three start hidden.
        foreach (string staff in new[] { "Water Staff", "Fire Staff", "Arcane Staff" })
            displays.Add(Hidden(Obj(staff + " in hand", player.transform, new Vector3(0.4f, 0.5f, 0.3f))));
        Add<PlayerInteraction>(player, "itemDisplays", displays.ToArray());

        // Both cameras start at the same point, 30 up and looking down.
        Add<CameraManager>(new GameObject("CameraManager"), "camera1", Camera("Camera", new Vector3(14f, 30f, 14f)), "camera2", Camera("SideCamera", new Vector3(14f, 30f, 14f)));
        Pause<LevelMenu>("Paused: Resume | Lobby | Menu | Quit");
        // Add<Slider> returns the Slider, so .gameObject gives the HP object, and the null value
        // then picks up that Slider. Null text adds no label, so Show prints the slider's value.
        Add<HPFill>(Add<Slider>(UI("HP", null, null)).gameObject, "slider", null);
        Add<ManaFill>(Add<Slider>(UI("Mana", null, null)).gameObject, "slider", null);
        Add<CoinCounter>(UI("Coins", null, ""), "counterText", null);
        Add<LevelCounter>(UI("Level", null, ""), "levelText", null);
        // The ability card, ability list and AbilityManager are built in Abilities, below.
        Abilities();

        GameObject generator = new GameObject("MapGenerator");
        // The floor tile is on the floor layer, and the block is on layer 0 with its box raised
        // half a unit so it stands on the floor; MapGenerator scales each one by the cell size.
        Add<MapGenerator>(generator, "floorPrefab", Tile("Floor", Vector3.zero, FloorLayer), "blockPrefab", Tile("Block", new Vector3(0f, 0.5f, 0f), 0));
        // The exit portal's unit box is a trigger raised half a unit.
        GameObject exit = Prefab(Box(Obj("ExitPortal", null, Vector3.zero, "ExitPortal"), new Vector3(0f, 0.5f, 0f), Vector3.one, true));
        Add<ExitPortal>(exit);
        Add<MeshRenderer>(exit);
        GameObject entry = Prefab(Obj("EntryPortal", null, Vector3.zero, "EntryPortal"));
        Add<MeshRenderer>(entry);
        GameObject pool = Prefab(Box(Obj("AcidPool", null, Vector3.zero, "AcidPool"), Vector3.zero, new Vector3(1.5f, 0.1f, 1.5f), true));
        Add<AcidPool>(pool);
        // Body centres the 0.3 box at half its size, so the drop's bottom is at its origin;
        // gravity is on, so it falls.
        GameObject drop = Body(Prefab(Obj("AcidDrop", null, Vector3.zero, "AcidDrop")), 0.3f, true);
        // The acid drop's only decal is the acid pool prefab built just above.
        Add<AcidDrop>(drop, "acidDecals", new[] { pool });
        GameObject ball = Body(Prefab(Obj("CannonProjectile", null, Vector3.zero, "CannonProjectile")), 0.4f, false);
        Add<CannonProjectile>(ball);
        // ObjectSpawner goes on the same object as MapGenerator, which reaches it through
        // GetComponent, so both must share generator.
        Add<ObjectSpawner>(generator, "entryPortalPrefab", entry, "exitPortalPrefab", exit, "blackKnightPrefab", Knight(),
            "cannonPrefab", Spawner<Cannon>("Cannon", new Vector3(0f, 0.5f, 0.8f), "projectileSpawner", "projectile", ball),
            "acidGeneratorPrefab", Spawner<AcidGenerator>("AcidGenerator", new Vector3(0f, 1.2f, 0f), "acidSpawner", "acidDrop", drop),
            "trapDoorPrefab", Add<TrapDoor>(Body(Prefab(Obj("TrapDoor", null, Vector3.zero, "Object")), 0.8f, false, 5f)).gameObject,
            "coinPilePrefab", Add<CoinPile>(Prefab(Box(Obj("CoinPile", null, Vector3.zero, "CoinPile"), new Vector3(0f, 0.5f, 0f), 0.4f * Vector3.one, true))).gameObject,
            "barrelPrefab", Add<Barrel>(Prefab(Box(Obj("Barrel", null, Vector3.zero, "Barrel"), new Vector3(0f, 0.5f, 0f), 1.6f * Vector3.one, true)), "staffs", new[]
            {
                Staff("Fire Staff", 100f, 2f, 100f, ParticleType.fire),
                Staff("Water Staff", 80f, 3f, 100f, ParticleType.water),
                Staff("Arcane Staff", 150f, 1f, 80f, ParticleType.arcane)
            }).gameObject);
    }

    static GameObject Player()
    {
        // The player's solid unit box is raised half a unit so its bottom sits at the origin.
        GameObject player = Box(Obj("Player", null, Vector3.zero, "Player"), new Vector3(0f, 0.5f, 0f), Vector3.one, false);
        // Rigidbody gravity is off because the Gravity component pulls toward the current view's
        // down instead.
        Add<Rigidbody>(player, "useGravity", false, "drag", 2f);
        Add<PlayerInput>(player, "actions", new InputActionAsset(actions));
        // The Attack event calls SpawnProjectile 0.1 seconds into the 0.3-second Attack state.
        var attack = new AnimationEvent { state = "Attack", functionName = "SpawnProjectile", time = 0.1f };
        Add<Animator>(player, "stateLength", 0.3f, "events", new List<AnimationEvent> { attack });
        Add<Gravity>(player);
        // 1 << 6 is 64, a mask holding only the floor layer.
        Add<PlayerController>(player, "floorMask", (LayerMask)(1 << FloorLayer));
        return player;
    }

    static void Pause<T>(string text) where T : Component
    {
        // The pause menu starts hidden, and PauseManager gets its own PlayerInput with the same
        // action names as the player.
        GameObject menu = Hidden(Add<T>(UI("PauseMenu", null, text)));
        Add<PauseManager>(Add<PlayerInput>(new GameObject("PauseManager"), "actions", new InputActionAsset(actions)).gameObject, "pauseMenu", menu);
    }

    static void Abilities()
    {
        // The card has no label of its own; its Icon, Name and Description children hold what is
        // shown.
        GameObject card = Prefab(UI("AbilityCard", null, null));
        // Add<Image> returns the Image itself; the Icon object has null text, so it carries no
        // label.
        Add<AbilityContainer>(card, "abilityImage", Add<Image>(UI("Icon", card.transform, null)),
            "abilityName", UI("Name", card.transform, "").GetComponent<TextMeshProUGUI>(),
            "abilityDescription", UI("Description", card.transform, "").GetComponent<TextMeshProUGUI>());
        // Each entry gives type, display name, text and whether it stacks.
        var abilities = new List<Ability>
        {
            Ability(AbilityType.HOT, "Healing", "Heals a little every moment.", true),
            Ability(AbilityType.multishot, "Multishot", "One more shot with each attack.", true),
            Ability(AbilityType.instashot, "Instashot", "Shots leave at once.", false),
            Ability(AbilityType.bounce, "Bounce", "Shots bounce off walls.", false),
            Ability(AbilityType.shield, "Shield", "Unhurt for 5 seconds on each new map.", true),
            Ability(AbilityType.invincibility, "Invincibility", "Unhurt while levitating.", false),
            Ability(AbilityType.reborn, "Reborn", "Come back once at full health.", false),
            Ability(AbilityType.cannon, "Cannon", "Bigger shots.", false)
        };
        // The panel and display are UI objects created with null text, so neither carries a label.
        Add<AbilityManager>(new GameObject("AbilityManager"), "abilityPanel", UI("AbilityPanel", null, null), "abilityContainerPrefab", card,
            "abilityDisplay", UI("AbilityDisplay", null, null), "allAbilities", abilities);
    }

    static Ability Ability(AbilityType type, string name, string description, bool stackable)
    {
        Ability ability = ScriptableObject.CreateInstance<Ability>();
        // Both the asset name and abilityName take the display name, and the icon below is named
        // from it plus " icon".
        ability.name = ability.abilityName = name;
        ability.description = description;
        ability.type = type;
        ability.stackable = stackable;
        ability.icon = Named<Sprite>(name + " icon");
        return ability;
    }

    static GameObject Knight()
    {
        // The knight's 1.5 by 2 by 1.5 trigger box is raised 1, so its bottom rests on the ground.
        GameObject knight = Prefab(Box(Obj("Black Knight", null, Vector3.zero, "Boss"), new Vector3(0f, 1f, 0f), new Vector3(1.5f, 2f, 1.5f), true));
        BlackKnight boss = Add<BlackKnight>(knight);
        // The weapon box reaches 1.5 ahead of the knight, while the body box is a wider 2.5 square
        // around it.
        GameObject weapon = Box(Obj("Weapon", knight.transform, Vector3.zero, "BossWeapon"), new Vector3(0f, 1f, 1.5f), new Vector3(1.5f, 2f, 2f), true);
        GameObject body = Box(Obj("Body", knight.transform, Vector3.zero, "BossBody"), new Vector3(0f, 1f, 0f), new Vector3(2.5f, 2f, 2.5f), true);
        Add<KnightWeapon>(weapon, "blackKnight", boss);
        Add<KnightBody>(body, "blackKnight", boss);
        // Both attack boxes start disabled; attack 1 holds the weapon's box, attack 3 the body's,
        // and attack 2 has none.
        weapon.GetComponent<BoxCollider>().enabled = body.GetComponent<BoxCollider>().enabled = false;

        GameObject explosion = Prefab(Obj("Explosion", null, Vector3.zero));
        Add<Explosion>(explosion);
        // The explosion's particle system runs for 1 second with destroyOnStop set, and its Blast
        // child carries the Explosion-tagged trigger box.
        Add<ParticleSystem>(explosion, "duration", 1f, "destroyOnStop", true);
        Box(Obj("Blast", explosion.transform, Vector3.zero, "Explosion"), new Vector3(0f, 0.5f, 0f), new Vector3(1.5f, 1f, 1.5f), true);

        GameObject shot = Prefab(Box(Obj("DragonShot", null, Vector3.zero, "EnemyProjectile"), new Vector3(0f, 0.5f, 0f), 0.3f * Vector3.one, true));
        Add<Rigidbody>(shot, "useGravity", false);
        Add<EnemyProjectile>(shot);
        GameObject dragon = Prefab(Box(Obj("Dragon", null, Vector3.zero, "Dragon"), Vector3.zero, Vector3.one, true));
        var breath = new AnimationEvent { state = "Attack", functionName = "DoAttack", time = 0.2f };
        // The dragon's agent moves at 2.5 and stops 4 away; its DoAttack event comes 0.2 seconds
        // into a 0.4-second Attack state.
        Add<Dragon>(dragon, "agent", Add<NavMeshAgent>(dragon, "speed", 2.5f, "stoppingDistance", 4f),
            "animator", Add<Animator>(dragon, "stateLength", 0.4f, "events", new List<AnimationEvent> { breath }),
            "attackRate", 0.5f, "projectilePrefab", shot, "projectileSpawner", Obj("Spawner", dragon.transform, new Vector3(0f, 0f, 0.8f)).transform);

        // Set is used, not Add, because BlackKnight was already added above so the weapon and body
        // could be given it.
        Set(boss, "agent", Add<NavMeshAgent>(knight, "speed", 3f, "stoppingDistance", 1.5f), "animator", Add<Animator>(knight, "stateLength", 1f),
            "explosionPrefab", explosion, "dragonPrefab", dragon, "dragonCount", 5);
        // The arguments are index, collider, damage, range and cooldown; attack 2 counts targets
        // from 15 to 40 away, both ends included by Interval.
        boss.attack1 = Attack(1, weapon, 20f, 0f, 3f, 3f);
        boss.attack2 = Attack(2, null, 15f, 15f, 40f, 8f);
        boss.attack3 = Attack(3, body, 25f, 0f, 2.5f, 5f);
        return knight;
    }

    /// <summary>
    /// A null collider gives a null attackCollider rather than throwing.
    /// </summary>
    static BlackKnight.Attack Attack(int index, GameObject collider, float damage, float min, float max, float cooldown) =>
        new() { index = index, attackCollider = collider?.GetComponent<BoxCollider>(), attackDamage = damage, attackRange = new Interval<float>(min, max), cooldown = cooldown };

    static GameObject Staff(string name, float damage, float fireRate, float speed, ParticleType type)
    {
        GameObject staff = Prefab(Box(Obj(name, null, Vector3.zero, "PrimaryItem"), new Vector3(0f, 0.5f, 0f), 0.8f * Vector3.one, true));
        // Each staff prefab lies turned 90 degrees about z at scale 1, with stats of name, damage,
        // fire rate, speed and element.
        Add<PrimaryItem>(staff, "initRotation", new Vector3(0f, 0f, 90f), "initScale", 1f, "stats", new PrimaryStats(name, damage, fireRate, speed, type));
        return staff;
    }

    static GameObject Spawner<T>(string name, Vector3 muzzle, string spawnerField, string shotField, GameObject shot) where T : Component
    {
        GameObject hazard = Prefab(Box(Obj(name, null, Vector3.zero, "Object"), new Vector3(0f, 0.5f, 0f), Vector3.one, false));
        // The spawner child sits at the muzzle, 0.8 ahead and 0.5 up for the cannon, 1.2 up for
        // the acid generator; the shot prefab goes into the named field.
        return Add<T>(hazard, spawnerField, Obj("Spawner", hazard.transform, muzzle).transform, shotField, shot).gameObject;
    }

    static GameObject Tile(string name, Vector3 center, int layer)
    {
        // Tiles are tagged MeshDisplay so Show leaves the map's cells out.
        GameObject tile = Prefab(Box(Obj(name, null, Vector3.zero, "MeshDisplay"), center, Vector3.one, false));
        tile.layer = layer;
        Add<MeshRenderer>(tile);
        return tile;
    }

    static GameObject Body(GameObject go, float size, bool gravity, float drag = 0f)
    {
        Add<Rigidbody>(go, "useGravity", gravity, "drag", drag);
        // The box is centred at half its size, so a 0.8 trap door spans from 0 to 0.8 above its
        // origin.
        return Box(go, new Vector3(0f, size / 2f, 0f), size * Vector3.one, false);
    }

    static GameObject Camera(string name, Vector3 position)
    {
        GameObject camera = Obj(name, null, position);
        // Euler(90, 0, 0) turns the camera's forward from +z to -y, so it looks straight down.
        camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        Add<Camera>(camera);
        return camera;
    }

    static GameObject Obj(string name, Transform parent, Vector3 position, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        // With false, the local values are kept, so the position set next is relative to the
        // parent; a null parent leaves the object at the root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static GameObject Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        Add<BoxCollider>(go, "center", center, "size", size, "isTrigger", trigger);
        return go;
    }

    /// <summary>A UI object, showing the text where there is one.</summary>
    static GameObject UI(string name, Transform parent, string text)
    {
        // The RectTransform is there from construction, which is what makes Show treat the object
        // as UI.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        // Null text adds no label, as for sliders and images; an empty string adds one for
        // counters to fill.
        if (text != null) go.AddComponent<TextMeshProUGUI>().text = text;
        return go;
    }

    static T Named<T>(string name) where T : Object, new() => new() { name = name };
    static GameObject Prefab(GameObject go) => Host.Prefab(go);

    static GameObject Hidden(Component component) => Hidden(component.gameObject);

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>Adds a component and sets its serialized fields, named then valued, as the inspector does; a null
    /// value takes the object's own component of the field's type.</summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component => Set(go.AddComponent<T>(), fields);

    static T Set<T>(T component, params object[] fields) where T : Component
    {
        // Pairs are read two at a time, so fields must hold an even count of name then value.
        for (int i = 0; i < fields.Length; i += 2)
        {
            FieldInfo field = null;
            // The search climbs from the object's own type through its base types, taking public
            // and private fields, so inherited serialized fields can be set by name.
            for (System.Type type = component.GetType(); field == null; type = type.BaseType)
                field = type.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // For example, "slider", null on the HP object sets slider to that object's own
            // Slider.
            field.SetValue(component, fields[i + 1] ?? component.gameObject.GetComponent(field.FieldType));
        }
        return component;
    }
}
