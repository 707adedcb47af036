/*
 * This is a fixed table from keys to Resources paths. A lookup is exact and case-sensitive, and an
 * unknown key gives null rather than throwing.
 */
using System.Collections.Generic;

/// <summary>
/// Resource paths of the game's data, by key.
/// </summary>
public static class PathManager {
    static readonly Dictionary<string, string> paths = new Dictionary<string, string> {
        { "mapPrefabsPath", "Prefabs/Map" },
        { "LevelSimpleData_TraditionalForest", "Data/Levels/LevelSimpleData_TraditionalForest" },
        { "LevelSimpleData_HallowmasType", "Data/Levels/LevelSimpleData_HallowmasType" },
    };

    public static string GetOriginalPathData(string key) {
        string path;
        return paths.TryGetValue(key, out path) ? path : null;
    }
}
