/// <summary>
/// One map piece of a recorded run, kept so that a replay builds the same maps.
/// </summary>
[System.Serializable]
public class MapRecord {
    public int mapID;
    public int DifficultyLevel;
    public GameModel gameModel;
}
