/// <summary>
/// Row of the game value table: a number under a key (testModel, ADPlayCoodingTime...).
/// </summary>
[System.Serializable]
public class GameValueConfig {
    public string key;
    public int value;
}
