/// <summary>
/// A named stat value, used as a backup for a stat that Player.yaml lacks.
/// </summary>
[System.Serializable]
public class PlayerStat
{
    public string name;
    public float value;
}
