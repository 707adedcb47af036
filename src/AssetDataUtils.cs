using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes data files: every file is a list in a wrapper, through JsonUtility.
/// </summary>
public static class AssetDataUtils {
    [System.Serializable]
    class ListWrapper<T> {
        public List<T> list = new List<T>();
    }

    public static List<T> LoadJsonFileToAssetData<T>(string path) {
        TextAsset text = Resources.Load<TextAsset>(path);
        if (text == null) {
            Debug.LogError("No data file: " + path);
            return new List<T>();
        }
        return ChangeTextToListClassData<T>(text.text);
    }

    public static List<T> ChangeTextToListClassData<T>(string text) {
        if (string.IsNullOrEmpty(text)) {
            return new List<T>();
        }
        ListWrapper<T> wrapper = JsonUtility.FromJson<ListWrapper<T>>(text);
        return wrapper.list;
    }

    /// <summary>
    /// A single object is saved as a list of one. Resources files get the .json extension; saved
    /// files are written at persistentDataPath/path exactly.
    /// </summary>
    public static void SaveAssetDataToJsonFile(object data, string path, AssetsLoadSaveType saveType) {
        string json;
        if (data is IList) {
            json = WrapList((IList)data);
        } else {
            json = WrapList(new object[] { data });
        }
        string file = saveType == AssetsLoadSaveType.PersistentAssets
            ? Path.Combine(Application.persistentDataPath, path)
            : Path.Combine(Application.dataPath, "Resources", path + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, json);
    }

    static string WrapList(IList items) {
        List<string> parts = new List<string>();
        foreach (object item in items) {
            parts.Add(JsonUtility.ToJson(item));
        }
        return "{\"list\":[\n" + string.Join(",\n", parts) + "\n]}";
    }
}
