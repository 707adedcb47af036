/// <summary>
/// Paths of the map data, map prefabs and the player's saved files.
/// </summary>
public static class PathConfigManager {
    public static string GetMapJsonFileResourcePath() {
        return "Data/Map/EndlessMap";
    }

    public static string GetMapSetingJsonFileResourcePath(string fileName) {
        return "Data/Map/" + fileName;
    }

    public static string GetMapBackGroundPrefabsResourcePath() {
        return "Prefabs/MapBackground";
    }

    /// <summary>
    /// File name, under persistentDataPath, of a player's level results.
    /// </summary>
    public static string GetPlayerMapLevelDataJsonFilePath(string playerName) {
        return "PlayerLevelData_" + playerName;
    }
}
