/// <summary>
/// Row of the head icon table.
/// </summary>
[System.Serializable]
public class PlayerHeadIconConfig {
    public int id;
    public string iconPath;
}
