/// <summary>
/// Paths of the game's data files.
/// </summary>
public static class PathConfigManager {
    public static string GetMapJsonFileResourcePath() {
        return null;
    }

    public static string GetMapSetingJsonFileResourcePath(string fileName) {
        return null;
    }

    public static string GetMapBackGroundPrefabsResourcePath() {
        return null;
    }

    /// <summary>
    /// Path under persistentDataPath of a player's level progress file, without the map type
    /// ending.
    /// </summary>
    public static string GetPlayerMapLevelDataJsonFilePath(string playerName) {
        return null;
    }
}
