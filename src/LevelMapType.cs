/// <summary>
/// Map that a level belongs to; its name is part of the level and save file names.
/// </summary>
public enum LevelMapType {
    TraditionalForest = 0,
    HallowmasType = 1,
    NormalType = 2,
}
