/// <summary>
/// Row of the trail effect table.
/// </summary>
[System.Serializable]
public class PlayerTrailInfoConfig {
    public int id;
    public string iconPath;
}
