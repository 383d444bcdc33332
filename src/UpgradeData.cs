using System.Collections.Generic;

/// <summary>
/// An upgrade loaded from YAML: stat modifiers added to the stats, and mechanics it unlocks.
/// </summary>
[System.Serializable]
public class UpgradeData
{
    public enum Target
    {
        Player,
        Ship
    }

    public string description;
    public Target target;
    public Dictionary<string, float> statModifiers;
    public List<string> mechanicUnlocks;
}
