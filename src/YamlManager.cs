/*
 * Loads game data from YAML files in the streaming assets folder: player data on request, and
 * every upgrade definition once in Awake, kept in separate player and ship maps keyed by
 * description. Lookups return new lists built from the maps, or search player upgrades before ship
 * upgrades. A static Instance gives global access, and any later copy of the component destroys
 * its own GameObject.
 */
using UnityEngine;
using System.IO;
using YamlDotNet.Serialization;
using System.Collections.Generic;
public class YamlManager : MonoBehaviour
{
    /// <summary>
    /// Chooses which upgrade map GetUpgrades reads.
    /// </summary>
    public enum Type
    {
        Player,
        Ship
    }

    public static YamlManager Instance { get; private set; }
    private Dictionary<string, UpgradeData> _playerUpgrades = new Dictionary<string, UpgradeData>();
    private Dictionary<string, UpgradeData> _shipUpgrades = new Dictionary<string, UpgradeData>();

    /// <summary>
    /// Upgrade files are read from these two folders; LoadUpgrade routes each file by the last
    /// folder name, Player or Ship.
    /// </summary>
    public static string PLAYER_UPGRADE_PATH { get; private set; } = Path.Combine(Application.streamingAssetsPath, "Upgrades/Player");
    public static string SHIP_UPGRADE_PATH { get; private set; } = Path.Combine(Application.streamingAssetsPath, "Upgrades/Ship");
    private void Awake()
    {
        // Singleton pattern to ensure only one instance
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        LoadAllUpgrades();
    }

    public PlayerData LoadPlayerData()
    {
        // This object and its empty stats map are replaced by the deserialized result, so stats
        // come only from the file.
        PlayerData data = new PlayerData();
        data.stats = new Dictionary<string, float>();
        string filePath = Path.Combine(Application.streamingAssetsPath, "Player.yaml");

        // Returns null when the file is missing or deserializes to nothing; callers get no default
        // data.
        if (!File.Exists(filePath))
        {
            Debug.LogError("YAML file not found at: " + filePath);
            return null;
        }

        string yamlString = File.ReadAllText(filePath);
        // YamlDotNet's default builder matches YAML keys to member names exactly, and a key with
        // no matching member makes Deserialize throw.
        IDeserializer deserializer = new DeserializerBuilder().Build();
        data = deserializer.Deserialize<PlayerData>(yamlString);

        if (data == null)
        {
            Debug.LogError("Failed to deserialize PlayerData from YAML.");
            return null;
        }

        Debug.Log("Player data loaded successfully.");

        return data;
    }

    public void LoadAllUpgrades()
    {
        // Directory.GetFiles throws when a folder is missing, so both must exist; player files are
        // loaded before ship files.
        string[] playerFiles = Directory.GetFiles(PLAYER_UPGRADE_PATH, "*.yaml");
        string[] shipFiles = Directory.GetFiles(SHIP_UPGRADE_PATH, "*.yaml");

        List<string> files = new List<string>();
        files.AddRange(playerFiles);
        files.AddRange(shipFiles);

        foreach (var file in files)
        {
            LoadUpgrade(file);
        }
    }

    /// <summary>
    /// A file is routed by the folder it sits in, Ship or Player. A file that is empty, has no
    /// description or sits in another folder is dropped.
    /// </summary>
    public void LoadUpgrade(string filePath)
    {
        if (!File.Exists(filePath))
        {
            Debug.LogError("YAML file not found at: " + filePath);
            return;
        }

        // Read and deserialize the file
        string yamlString = File.ReadAllText(filePath);
        IDeserializer deserializer = new DeserializerBuilder().Build();
        UpgradeData upgradeData = deserializer.Deserialize<UpgradeData>(yamlString);

        // An empty file deserializes to null and is caught here together with upgrades that lack a
        // description.
        if (upgradeData?.description == null)
        {
            Debug.LogError("Upgrade without a description in: " + filePath);
            return;
        }

        // Check whether the file sits in the Ship or the Player folder
        string folder = Path.GetFileName(Path.GetDirectoryName(filePath));
        if (folder == "Ship")
        {
            // Add to ship upgrades if it doesn't already exist
            if (!_shipUpgrades.ContainsKey(upgradeData.description))
            {
                // The target is set from the folder, overriding any value read from the file.
                upgradeData.target = UpgradeData.Target.Ship;
                _shipUpgrades.Add(upgradeData.description, upgradeData);
                Debug.Log("Ship upgrade loaded: " + upgradeData.description);
            }
            else
            {
                Debug.LogWarning("Ship upgrade with description '" + upgradeData.description + "' already exists.");
            }
        }
        else if (folder == "Player")
        {
            // Add to player upgrades if it doesn't already exist
            if (!_playerUpgrades.ContainsKey(upgradeData.description))
            {
                upgradeData.target = UpgradeData.Target.Player;
                _playerUpgrades.Add(upgradeData.description, upgradeData);
                Debug.Log("Player upgrade loaded: " + upgradeData.description);
            }
            else
            {
                Debug.LogWarning("Player upgrade with description '" + upgradeData.description + "' already exists.");
            }
        }
    }

    public List<UpgradeData> GetUpgrades(YamlManager.Type type)
    {
        if(type == Type.Player)
        {
            // A new list each call, so callers can reorder or trim it without touching the maps,
            // though the UpgradeData objects themselves are shared.
            return new List<UpgradeData>(_playerUpgrades.Values);
        }

        return new List<UpgradeData>(_shipUpgrades.Values);
    }

    public List<UpgradeData> GetAllUpgrades()
    {
        // Player upgrades come first, then ship upgrades.
        List<UpgradeData> upgrades = new List<UpgradeData>(_playerUpgrades.Values);
        upgrades.AddRange(_shipUpgrades.Values);

        return upgrades;
    }

    public List<KeyValuePair<string, float>> GetStatModifiers(string description)
    {
        UpgradeData upgrade = GetUpgradeByDescription(description);

        // Both an unknown description and an upgrade without modifiers give an empty list.
        if (upgrade?.statModifiers == null)
        {
            return new List<KeyValuePair<string, float>>();
        }

        return new List<KeyValuePair<string, float>>(upgrade.statModifiers);
    }

    public List<string> GetMechanicUnlocks(string description)
    {
        // Unlike GetStatModifiers, this returns the stored list itself when present, so changes to
        // it alter the upgrade.
        return GetUpgradeByDescription(description)?.mechanicUnlocks ?? new List<string>();
    }

    public UpgradeData GetUpgradeByDescription(string description)
    {
        // Player upgrades are searched first; ContainsKey throws for a null description.
        if (_playerUpgrades.ContainsKey(description))
        {
            return _playerUpgrades[description];
        }
        else if (_shipUpgrades.ContainsKey(description))
        {
            return _shipUpgrades[description];
        }
        else
        {
            Debug.LogWarning("Upgrade with description '" + description + "' not found.");
            return null;
        }
    }
}
