/// <summary>
/// Which map setting file is meant: the endless maps or the level maps.
/// </summary>
public enum MapdataType {
    Normal,
    Level,
}
