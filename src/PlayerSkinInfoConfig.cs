/// <summary>
/// Row of the character skin table.
/// </summary>
[System.Serializable]
public class PlayerSkinInfoConfig {
    public int id;
    public string iconPath;
}
