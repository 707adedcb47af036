using System.Collections.Generic;

/// <summary>
/// Reads and writes lists of data objects as JSON files.
/// </summary>
public static class AssetDataUtils {
    public static List<T> LoadJsonFileToAssetData<T>(string path) {
        return new List<T>();
    }

    public static List<T> ChangeTextToListClassData<T>(string text) {
        return new List<T>();
    }

    public static void SaveAssetDataToJsonFile(object data, string path, AssetsLoadSaveType saveType) {
    }
}
