/*
 * Builds a complete test scene without an editor: managers, a player with camera, socket and text
 * panel, a ship that banks scrap, a printer that sells explosives, an asteroid that bursts into
 * scrap, and four loose scrap pieces. Build makes every object through the local Make helper,
 * which leaves the object inactive and records it. Set then fills private serialized fields by
 * reflection. The recorded objects are then activated in creation order, so the managers wake
 * before the player, ship, printer and asteroid. Prefabs are cloned only after that loop, and the
 * returned GameScene holds the pieces that tests reach into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using FMODUnity;
using TMPro;
using UnityEngine;

/// <summary>
/// Builds the game's scene in code as the Unity Inspector would have set it: each object is built
/// inactive, its serialized fields set, then activated, so that every Awake sees its fields. The
/// player stands at the origin facing +z.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Build fills each of these fields; LooseScrap receives the four clones made last.
    /// </summary>
    public Player Player;
    public Material OxygenMaterial;
    public BaseUnlockableMechanic Boost;
    public List<Item> LooseScrap = new List<Item>();
    public ShipInventory Ship;
    public BoughtItemSpawner Printer;
    public BigRoid Asteroid;

    /// <summary>
    /// Every call begins with Engine.Clear() and builds a whole new scene, so each test gets its
    /// own objects.
    /// </summary>
    public static GameScene Build()
    {
        Engine.Clear();
        GameScene scene = new GameScene();
        List<GameObject> built = new List<GameObject>();
        // The object is set inactive before its parent or any component is set, because
        // AddComponent wakes a component at once on an active object. Every object made here goes
        // into built, and the activation loop walks that list in the same order.
        GameObject Make(string name, Vector3 localPosition, Transform parent = null)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.SetActive(false);
            // The parent is set before localPosition, so the position is relative to the parent.
            // For example, the spawn point at (-1, 0, 0) under the printer at (3, 0, 0) ends at
            // (2, 0, 0), which is where the tests expect the printed explosive.
            gameObject.transform.parent = parent;
            gameObject.transform.localPosition = localPosition;
            built.Add(gameObject);
            return gameObject;
        }

        GameObject managers = Make("Managers", Vector3.zero);
        managers.AddComponent<YamlManager>();
        managers.AddComponent<GameManager>();
        managers.AddComponent<AudioManager>();
        FMODEvents events = managers.AddComponent<FMODEvents>();
        // The tests look for these paths in console output to tell that the low-oxygen voice or
        // the breathing sound played.
        events.lowOxygenVoiceSound = new EventReference { Path = "event:/Voice/LowOxygen" };
        events.BreathingSound = new EventReference { Path = "event:/Player/Breathing" };

        // Prefabs are kept under an object that is never activated, as assets are kept out of a scene.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // Make still records the prefabs, so the loop sets their activeSelf to true. Their parent
        // stays inactive, so they never wake, but Instantiate copies activeSelf and their clones
        // come out active.
        GameObject scrapPrefab = Make("Scrap", Vector3.zero, prefabs.transform);
        scrapPrefab.AddComponent<Item>();
        scrapPrefab.AddComponent<SphereCollider>();
        scrapPrefab.AddComponent<Rigidbody>().useGravity = false;
        scrapPrefab.AddComponent<RandomRotation>();
        GameObject explosivePrefab = Make("Explosive", Vector3.zero, prefabs.transform);
        explosivePrefab.AddComponent<Explosive>();
        explosivePrefab.AddComponent<SphereCollider>();
        // An empty object that the asteroid clones as its particle; a test finds exactly one
        // Blast(Clone) after one burst.
        GameObject blastPrefab = Make("Blast", Vector3.zero, prefabs.transform);

        // From the origin facing +z, the loose scrap at z = 2 to 5 and the asteroid at z = 12 lie
        // straight ahead. A look of -90 faces the ship at x = -3, and a look of 90 faces the
        // printer at x = 3.
        GameObject player = Make("Player", Vector3.zero);
        player.AddComponent<Rigidbody>().useGravity = false;
        player.AddComponent<SphereCollider>();
        scene.Player = player.AddComponent<Player>();
        Inventory inventory = player.AddComponent<Inventory>();
        OxygenTaker oxygen = player.AddComponent<OxygenTaker>();
        Renderer visor = player.AddComponent<Renderer>();
        // One Material goes both into the visor and into the scene, so the tests read _OxygenLevel
        // from the very material the oxygen component was given.
        scene.OxygenMaterial = new Material();
        visor.materials = new[] { scene.OxygenMaterial };
        Set(oxygen, "renderer", visor);
        InteractableDisplay display = player.AddComponent<InteractableDisplay>();
        Set(display, "_name", Make("Name", Vector3.zero, player.transform).AddComponent<TextMeshProUGUI>());
        Set(display, "_description", Make("Description", Vector3.zero, player.transform).AddComponent<TextMeshProUGUI>());
        Make("Main Camera", Vector3.zero, player.transform).AddComponent<Camera>();
        // The socket sits 1.5 ahead, 0.2 right and 0.2 down in the player's frame. With the player
        // unturned at the origin, a held explosive reads (0.2, -0.2, 1.5) in world space.
        scene.Player._socket = Make("Socket", new Vector3(0.2f, -0.2f, 1.5f), player.transform).transform;
        scene.Boost = Make("Boost", Vector3.zero, player.transform).AddComponent<BaseUnlockableMechanic>();
        // Starts disabled; the tests expect it to be enabled once an upgrade unlocks the mechanic
        // named boost.
        scene.Boost.enabled = false;
        Set(scene.Player, "_inventory", inventory);
        Set(scene.Player, "_oxygenTaker", oxygen);
        Set(scene.Player, "_interactionDisplay", display);
        Set(scene.Player, "_interactionVisual", Make("Crosshair", Vector3.zero, player.transform));
        // The tests expect moveSpeed to read 5 rather than this 1, so a loaded value wins over its
        // backup. With scrapValueIncrease at 0.5, a scrap worth 10 counts as 15.
        Set(scene.Player, "_backupStats", new List<PlayerStat>
        {
            new PlayerStat { name = "moveSpeed", value = 1f },
            new PlayerStat { name = "scrapValueIncrease", value = 0.5f },
            new PlayerStat { name = "maxOxygen", value = 20f }
        });
        // The nested type is private, so it is found with BindingFlags.NonPublic and built by
        // Activator. The tests expect the unlock named boost to enable scene.Boost.
        object mechanic = Activator.CreateInstance(typeof(Player).GetNestedType("UnlockableMechanic", BindingFlags.NonPublic));
        Set(mechanic, "name", "boost");
        Set(mechanic, "mechanic", scene.Boost);
        ((IList)typeof(Player).GetField("_unlockableMechanics", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene.Player)).Add(mechanic);

        GameObject ship = Make("Ship", new Vector3(-3f, 0f, 0f));
        ship.AddComponent<SphereCollider>().radius = 1f;
        scene.Ship = ship.AddComponent<ShipInventory>();
        Inventory hold = ship.AddComponent<Inventory>();
        Set(scene.Ship, "_inventory", hold);
        GameObject income = Make("Ship income", new Vector3(0f, 1.5f, 0f), ship.transform);
        // Removed from built, so the activation loop leaves this one object inactive and its
        // components unwoken. The tests expect the +30 Scrap text to appear after banking and to
        // be gone 2.1 seconds later, past the 2-second display time set below.
        built.Remove(income);
        Set(hold, "_incomeDisplay", income.AddComponent<TextMeshPro>());
        Set(hold, "_displayTime", 2f);

        GameObject printer = Make("Printer", new Vector3(3f, 0f, 0f));
        printer.AddComponent<SphereCollider>();
        scene.Printer = printer.AddComponent<BoughtItemSpawner>();
        Set(scene.Printer, "_toSpawn", explosivePrefab);
        Set(scene.Printer, "_spawnLocation", Make("Spawn point", new Vector3(-1f, 0f, 0f), printer.transform).transform);
        Set(scene.Printer, "_shipInventory", scene.Ship);
        // Price of one explosive, taken from the ship; the tests expect 60 scrap to fall to 35
        // after one print.
        Set(scene.Printer, "_cost", 25);
        Set(scene.Printer, "_priceDisplay", Make("Printer price", new Vector3(0f, 1f, 0f), printer.transform).AddComponent<TextMeshPro>());

        GameObject asteroid = Make("Asteroid", new Vector3(0f, 0f, 12f));
        asteroid.AddComponent<SphereCollider>().radius = 2f;
        scene.Asteroid = asteroid.AddComponent<BigRoid>();
        scene.Asteroid.prefab = scrapPrefab;
        scene.Asteroid.particle = blastPrefab;
        scene.Asteroid.explosionForce = 0.1f;
        // Deactivates the asteroid on every burst. The tests still call Explode on the inactive
        // asteroid and still get more scrap.
        scene.Asteroid.OnExplode.AddListener(() => asteroid.SetActive(false));

        // A parent is always made, and so activated, before its children, and at that moment its
        // children are still inactive. Each object therefore wakes on its own SetActive(true), in
        // creation order, with the managers first.
        foreach (GameObject gameObject in built)
        {
            gameObject.SetActive(true);
        }

        // Four scrap pieces at z = 2, 3, 4 and 5, each worth 10. They are cloned after the loop,
        // so the prefab's activeSelf is true and each parentless clone wakes at once. Three
        // interacts take the three nearest pieces, for 3 × 15 = 45.
        for (int i = 0; i < 4; i++)
        {
            Item scrap = UnityEngine.Object.Instantiate(scrapPrefab, new Vector3(0f, 0f, 2f + i), Quaternion.identity).GetComponent<Item>();
            scrap.Initialize(new ItemData { name = "Scrap", isCurrency = true, value = 10 });
            scene.LooseScrap.Add(scrap);
        }

        return scene;
    }

    /// <summary>
    /// Sets a serialized field, as the Inspector does.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        // Only the runtime type's fields are searched, so a private field declared on a base class
        // is not found. An unknown name gives null, and SetValue then throws
        // NullReferenceException. The boxed value must match the field's type: 25 fits an int
        // field and 2f a float field, and a mismatch throws ArgumentException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
