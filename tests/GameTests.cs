/*
 * Plays the example scene through xUnit facts. Each fact builds a fresh scene with Start, drives
 * it with text commands through Program.Execute or by calling components directly, and then checks
 * positions, inventory totals, engine objects and console output. Console output is captured per
 * test instance in a StringWriter. Because Console.SetOut and the engine's object list are
 * process-wide, the assembly turns off parallel test runs. Time moves only through wait commands,
 * Engine.Run and Engine.Frame, so every expected number follows from the scene's fixed layout and
 * stats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, each on a scene built by the example and played through its commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each fact, so each test asserts on its own writer.
    /// </summary>
    private readonly StringWriter _output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(_output);
    }

    /// <summary>
    /// InventoryTests uses this too. One frame runs after building, so the first aimed-at panel is
    /// already in the output when a test begins.
    /// </summary>
    public static GameScene Start()
    {
        GameScene scene = GameScene.Build();
        Engine.Frame();
        return scene;
    }

    /// <summary>
    /// Commands run in order against the player; each is a verb with optional numbers, such as look
    /// 90 0 or wait 1.
    /// </summary>
    internal static void Do(GameScene scene, params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Execute(scene.Player, command);
        }
    }

    /// <summary>
    /// Compares by distance with a 0.01 tolerance, so small float error from stepped movement still
    /// passes.
    /// </summary>
    private static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");
    }

    private float OxygenLevel(GameScene scene)
    {
        return scene.OxygenMaterial.GetFloat("_OxygenLevel");
    }

    [Fact]
    public void StartLoadsTheStatsFillsOnlyMissingOnesFromBackupsAndTellsTheListeners()
    {
        GameScene scene = Start();

        // moveSpeed reads 5 although the backup gives 1, so the loaded value outranks the backup;
        // 3 is the starting slot count.
        Assert.Equal(5f, scene.Player._data.stats["moveSpeed"]);
        Assert.Equal(0.5f, scene.Player._data.stats["scrapValueIncrease"]);
        Assert.Equal(3, scene.Player.Inventory.TotalSlots);
        Engine.Run(30f);
        // The expected level is 0.5 + 0.5 × (120 − 30.02) / 120 = 0.5 + 0.5 × 0.7498 ≈ 0.8749,
        // checked to three decimals. The formula gives 1 with nothing drained and 0.5 at 120, the
        // value the oxygen test expects when the game ends.
        Assert.Equal(0.5f + 0.5f * (120f - 30.02f) / 120f, OxygenLevel(scene), 3);
    }

    [Fact]
    public void LookTurnsByTheSensitivityAndThePitchStopsAt89Degrees()
    {
        GameScene scene = Start();

        // A yaw of 90 turns forward from +z to +x.
        Do(scene, "look 90 0");
        AssertNear(Vector3.right, scene.Player.transform.forward);
        // A pitch of 1000 is clamped at 89 degrees, so forward.y is sin 89° ≈ 0.99985.
        Do(scene, "look 0 1000");
        Assert.Equal(Math.Sin(89.0 * Math.PI / 180.0), scene.Player.transform.forward.y, 4);
    }

    [Fact]
    public void FlyingFollowsTheViewAndWorldUpUntilMovementIsToggledOff()
    {
        GameScene scene = Start();

        // Flying forward along +x for one second covers 5.1 units.
        Do(scene, "look 90 0", "move 0 1", "wait 1");
        AssertNear(new Vector3(5.1f, 0f, 0f), scene.Player.transform.position);
        // Pitched up 45 degrees, flying up for a second moves 5.1 along world y only, so up
        // ignores the view's pitch.
        Do(scene, "stop", "look 0 45", "up", "wait 1", "stop");
        AssertNear(new Vector3(5.1f, 5.1f, 0f), scene.Player.transform.position);
        // With movement switched off, move and down are ignored, and only the added velocity (0,
        // 0, 1) moves the player, 1.04 units along z in one second.
        scene.Player.ToggleCanMove(false);
        scene.Player.SetAdditionalVelocity(Vector3.forward);
        Do(scene, "move 1 0", "down", "wait 1");
        AssertNear(new Vector3(5.1f, 5.1f, 1.04f), scene.Player.transform.position);
    }

    [Fact]
    public void ThePanelShowsWhatIsAimedAtInRangeElseTheInventory()
    {
        GameScene scene = Start();

        // Right after Start the player aims at the scrap at z = 2, worth 10. After backing away
        // for a second nothing is in range, and the panel falls back to the inventory at 0 of 3
        // slots.
        Assert.Contains("[Name] Scrap\n[Description] Value: 10\n", _output.ToString());
        Do(scene, "move 0 -1", "wait 1");
        Assert.EndsWith("[Name] Inventory: 0/3\n[Description] Scrap in inventory: 0\n", _output.ToString());
    }

    [Fact]
    public void PickingUpScrapFillsASlotWithTheBonusUntilTheInventoryIsFull()
    {
        GameScene scene = Start();

        // Each interact takes the nearest piece ahead, for 3 × (10 × 1.5) = 45. A taken piece is
        // destroyed, so it now compares equal to null.
        Do(scene, "interact", "interact", "interact");
        Assert.Equal(3, scene.Player.Inventory.FilledSlots);
        Assert.Equal(45, scene.Player.Inventory.GetTotalValueOfItems("Scrap"));
        Assert.True(scene.LooseScrap[0] == null);
        // With all 3 slots full a fourth interact takes nothing, and the last piece is still
        // alive, as its conversion to bool shows.
        Do(scene, "interact");
        Assert.Equal(3, scene.Player.Inventory.FilledSlots);
        Assert.True(scene.LooseScrap[3]);
    }

    [Fact]
    public void TheShipBanksThePlayersScrapAndShowsTheIncomeForItsDisplayTime()
    {
        GameScene scene = Start();

        // Two pickups give 2 × 15 = 30. Facing the ship at x = −3 and interacting banks all 30 and
        // empties the slots.
        Do(scene, "interact", "interact", "look -90 0", "interact");
        Assert.Equal(30, scene.Ship.Inventory.GetValue("Scrap"));
        Assert.Equal(0, scene.Player.Inventory.FilledSlots);
        Assert.Contains(Engine.All<TextMeshPro>(), text => text.text == "+30 Scrap");
        // 2.1 seconds is past the 2-second display time set in GameScene, so the income text is
        // gone.
        Do(scene, "wait 2.1");
        Assert.DoesNotContain(Engine.All<TextMeshPro>(), text => text.text == "+30 Scrap");
    }

    [Fact]
    public void ThePrinterChargesTheShipForOneExplosiveAtATime()
    {
        GameScene scene = Start();

        // Facing the printer with an empty ship prints nothing, since a print costs 25.
        Do(scene, "look 90 0", "interact");
        Assert.Empty(Engine.All<Explosive>());
        scene.Ship.Inventory.TryModifyValue("Scrap", 60);
        // With 60 in the ship, one explosive appears at (3, 0, 0) + (−1, 0, 0) = (2, 0, 0), and 60
        // − 25 = 35 remain.
        Do(scene, "interact");
        AssertNear(new Vector3(2f, 0f, 0f), Assert.Single(Engine.All<Explosive>()).transform.position);
        Assert.Equal(35, scene.Ship.Inventory.GetValue("Scrap"));
        // While one explosive exists, a second print is refused and nothing is charged, even
        // though 35 would pay for it.
        Assert.False(scene.Printer.Interact(scene.Player));
        Assert.Single(Engine.All<Explosive>());
        Assert.Equal(35, scene.Ship.Inventory.GetValue("Scrap"));
    }

    [Fact]
    public void AnExplosiveFollowsTheSocketUntilItIsDropped()
    {
        GameScene scene = Start();
        // Exactly the price of one print.
        scene.Ship.Inventory.TryModifyValue("Scrap", 25);

        // The player prints, picks the explosive up and turns back to +z. With the player unturned
        // at the origin, the socket's local offset is also its world position.
        Do(scene, "look 90 0", "interact", "interact", "look -90 0", "wait 0.1");
        Explosive explosive = Assert.Single(Engine.All<Explosive>());
        AssertNear(new Vector3(0.2f, -0.2f, 1.5f), explosive.transform.position);
        // After the drop, turning to +x leaves the explosive where it was, so it no longer follows
        // the socket.
        Do(scene, "interact", "look 90 0", "wait 0.1");
        AssertNear(new Vector3(0.2f, -0.2f, 1.5f), explosive.transform.position);
    }

    [Fact]
    public void AnExplosiveNearTheAsteroidArmsThenBurstsItAndIsDestroyed()
    {
        GameScene scene = Start();
        scene.Ship.Inventory.TryModifyValue("Scrap", 25);
        Do(scene, "look 90 0", "interact");
        Explosive explosive = Assert.Single(Engine.All<Explosive>());
        float armedAt = 0f;
        float explodedAt = 0f;
        // The listeners record Time.time when the explosive arms and when it bursts.
        explosive.OnBegin.AddListener(() => armedAt = Time.time);
        explosive.OnExplode.AddListener(() => explodedAt = Time.time);

        // Carrying the explosive, the player flies 1.8 seconds toward the asteroid at z = 12,
        // stops and waits. By then the explosive has armed, but the asteroid is still there.
        Do(scene, "interact", "look -90 0", "move 0 1", "wait 1.8", "move 0 0", "wait 1.5");
        Assert.NotEqual(0f, armedAt);
        Assert.True(scene.Asteroid.gameObject.activeSelf);
        Do(scene, "wait 3");
        // The burst comes 3 seconds after arming, checked to one decimal. The listener set in
        // GameScene deactivates the asteroid, and the explosive is destroyed.
        Assert.Equal(3f, explodedAt - armedAt, 1);
        Assert.False(scene.Asteroid.gameObject.activeSelf);
        Assert.True(explosive == null);
    }

    [Fact]
    public void TheAsteroidBurstsIntoScrapThatFollowsItsSizeAndTurnsOnce()
    {
        GameScene scene = Start();

        scene.Asteroid.Explode();
        // New pieces are every Item except the four loose ones.
        List<Item> pieces = Engine.All<Item>().Except(scene.LooseScrap).ToList();
        Assert.InRange(pieces.Count, 3, 10);
        Assert.Single(Engine.All<Transform>(), t => t.gameObject.name == "Blast(Clone)");
        Assert.False(scene.Asteroid.gameObject.activeSelf);
        // Nine more bursts, on an asteroid already inactive, give enough pieces that at least one
        // is larger than 1.25.
        for (int i = 0; i < 9; i++)
        {
            scene.Asteroid.Explode();
        }
        pieces = Engine.All<Item>().Except(scene.LooseScrap).ToList();
        Assert.Contains(pieces, piece => piece.transform.localScale.x > 1.25f);
        TMP_Text description = Engine.All<TMP_Text>().Single(text => text.gameObject.name == "Description");
        foreach (Item piece in pieces)
        {
            float size = piece.transform.localScale.x;
            piece.DisplayDescription(scene.Player.GetComponent<InteractableDisplay>());
            // Value falls linearly from 100 at size 0.5 to 10 at size 2. For example, size 1.1
            // gives InverseLerp 0.4 and Lerp 64, so the text reads Value: 64 | 1.1.
            Assert.Equal($"Value: {Mathf.RoundToInt(Mathf.Lerp(100f, 10f, Mathf.InverseLerp(0.5f, 2f, size)))} | {size:F1}", description.text);
            Assert.Equal(Quaternion.identity, piece.transform.rotation);
        }
        pieces[0].Interact(scene.Player);
        // Picking a piece up adds its value times 1.5, truncated, so 64 becomes 96.
        Assert.Equal((int)(Mathf.RoundToInt(Mathf.Lerp(100f, 10f, Mathf.InverseLerp(0.5f, 2f, pieces[0].transform.localScale.x))) * 1.5f), scene.Player.Inventory.GetTotalValueOfItems("Scrap"));

        // Pieces spawn unrotated, turn on the next frame and keep that rotation afterwards.
        Engine.Frame();
        Quaternion turned = pieces[1].transform.rotation;
        Assert.NotEqual(Quaternion.identity, turned);
        Engine.Frame();
        Assert.Equal(turned, pieces[1].transform.rotation);
    }

    [Fact]
    public void OxygenDrainsWarnsOnceAtAQuarterAndEndsTheGameWhenEmpty()
    {
        GameScene scene = Start();
        OxygenTaker oxygen = scene.Player.GetComponent<OxygenTaker>();

        Engine.Run(60f);
        // After 60 seconds the level is 0.5 + 0.5 × 59.98 / 120 ≈ 0.7499. Offered 100, the tank
        // takes about 60 and is then full.
        Assert.Equal(0.5f + 0.5f * (120f - 60.02f) / 120f, OxygenLevel(scene), 3);
        Assert.Equal(60f, oxygen.ReceiveOxygen(100f), 1);
        Assert.True(oxygen.IsFull());
        // From full, 91 seconds pass the quarter mark: the low-oxygen voice has played once, the
        // breathing sound has not, and the game goes on.
        Engine.Run(91f);
        Assert.Single(Regex.Matches(_output.ToString(), "event:/Voice/LowOxygen"));
        Assert.DoesNotContain("event:/Player/Breathing", _output.ToString());
        Assert.False(Engine.HasQuit);
        // Thirty more seconds and one frame, 121 seconds from full, empty the tank. The game has
        // quit, the level sits at 0.5, and each sound and the game-over line appear exactly once.
        Engine.Run(30f);
        Engine.Frame();
        Assert.True(Engine.HasQuit);
        Assert.Equal(0.5f, OxygenLevel(scene));
        Assert.Single(Regex.Matches(_output.ToString(), "event:/Voice/LowOxygen"));
        Assert.Single(Regex.Matches(_output.ToString(), "event:/Player/Breathing"));
        Assert.Single(Regex.Matches(_output.ToString(), "Game over: you lost."));
    }

    [Fact]
    public void AnUpgradeAddsItsModifiersToTheStatsAndListenersAndUnlocksItsMechanics()
    {
        GameScene scene = Start();
        OxygenTaker oxygen = scene.Player.GetComponent<OxygenTaker>();

        // Both upgrades are looked up by description: maxOxygen goes from 20 + 50 = 70,
        // depletionRate to −0.25, and slots from 3 to 5.
        scene.Player.AddUpgrade(YamlManager.Instance.GetUpgradeByDescription("Bigger oxygen tank and pockets"));
        scene.Player.AddUpgrade(YamlManager.Instance.GetUpgradeByDescription("Scrap refinery and air scrubber"));
        Assert.Equal(70f, scene.Player._data.stats["maxOxygen"]);
        Assert.Equal(-0.25f, scene.Player._data.stats["depletionRate"]);
        Assert.Equal(5, scene.Player.Inventory.TotalSlots);
        // The tank takes 50 of the 100 offered, the rate reads 0.75 against the stat's −0.25, and
        // boost is unlocked.
        Assert.Equal(50f, oxygen.ReceiveOxygen(100f), 1);
        Assert.Equal(0.75f, oxygen.GetDepletionRate());
        Assert.True(scene.Boost.enabled);
        // A scrap worth 10 now counts as 17 rather than 15.
        scene.Player.Inventory.AddItem(new ItemData { name = "Scrap", isCurrency = true, value = 10 });
        Assert.Equal(17, scene.Player.Inventory.GetTotalValueOfItems("Scrap"));
    }

    [Fact]
    public void UpgradeFilesAreRoutedByFolderKeptFirstAndServedByDescription()
    {
        Start();
        YamlManager yaml = YamlManager.Instance;
        const string Tank = "Bigger oxygen tank and pockets";

        // Start loads two upgrade files, one from each folder.
        Assert.Equal(2, yaml.GetAllUpgrades().Count);
        Assert.Equal(UpgradeData.Target.Player, Assert.Single(yaml.GetUpgrades(YamlManager.Type.Player)).target);
        Assert.Equal(UpgradeData.Target.Ship, Assert.Single(yaml.GetUpgrades(YamlManager.Type.Ship)).target);
        Assert.Equal(new[] { "boost" }, yaml.GetMechanicUnlocks(Tank));
        Assert.Contains(new KeyValuePair<string, float>("maxOxygen", 50f), yaml.GetStatModifiers(Tank));
        Assert.Null(yaml.GetUpgradeByDescription("Nothing"));
        Assert.Empty(yaml.GetStatModifiers("Nothing"));
        Assert.Empty(yaml.GetMechanicUnlocks("Nothing"));

        // Builds a fresh temporary ShipGame tree. The file in its Ship subfolder says target
        // Player, yet its folder routes it to the Ship list.
        string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "ShipGame");
        string folder = Directory.CreateDirectory(Path.Combine(root, "Ship")).FullName;
        string copy = Path.Combine(folder, "copy.yaml");
        File.WriteAllText(copy, $"description: {Tank}\ntarget: Player\n");
        // Loaded twice. The first load adds the file to Ship, since the Tank description is only
        // in the Player list. The second load is refused with the warning, so Ship holds 2.
        yaml.LoadUpgrade(copy);
        yaml.LoadUpgrade(copy);
        Assert.Contains(_output.ToString().Split('\n'), line => line == $"Warning: Ship upgrade with description '{Tank}' already exists.");
        Assert.Equal(2, yaml.GetUpgrades(YamlManager.Type.Ship).Count);
        // Lookup by description still serves the first Tank, the only one that unlocks boost.
        Assert.Equal(UpgradeData.Target.Player, yaml.GetUpgradeByDescription(Tank).target);
        Assert.Equal(new[] { "boost" }, yaml.GetMechanicUnlocks(Tank));

        // In the Player folder, an empty file and a file without a description add nothing. A file
        // with only a description is added and reads as target Player, so Player holds 2.
        string playerFolder = Directory.CreateDirectory(Path.Combine(root, "Player")).FullName;
        File.WriteAllText(Path.Combine(playerFolder, "empty.yaml"), "");
        File.WriteAllText(Path.Combine(playerFolder, "nameless.yaml"), "target: Player\n");
        File.WriteAllText(Path.Combine(playerFolder, "suit.yaml"), "description: Suit\n");
        yaml.LoadUpgrade(Path.Combine(playerFolder, "empty.yaml"));
        yaml.LoadUpgrade(Path.Combine(playerFolder, "nameless.yaml"));
        yaml.LoadUpgrade(Path.Combine(playerFolder, "suit.yaml"));
        Assert.Equal(2, yaml.GetUpgrades(YamlManager.Type.Player).Count);
        Assert.Equal(UpgradeData.Target.Player, yaml.GetUpgradeByDescription("Suit").target);
    }
}
