/// <summary>
/// Paths of the game's resources, looked up by key (mapPrefabsPath, LevelSimpleData_...).
/// </summary>
public static class PathManager {
    public static string GetOriginalPathData(string key) {
        return null;
    }
}
