/// <summary>
/// Row of the level difficulty table: the difficulty page key, its text and the difficulty that
/// unlocking it leads to.
/// </summary>
[System.Serializable]
public class LevelDifficultConfig {
    public int key;
    public string describe;
    public int toLevel;
}
