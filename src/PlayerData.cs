using System.Collections.Generic;

/// <summary>
/// The player's stats by name and the upgrades taken, as loaded from Player.yaml.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public Dictionary<string, float> stats;
    public List<UpgradeData> upgrades;
}
