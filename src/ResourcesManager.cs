using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads assets from the Resources folder; the async form hands the asset over on a later frame.
/// </summary>
public class ResourcesManager : MonoBehaviour {
    static ResourcesManager instance = null;

    public static ResourcesManager Instance {
        get {
            if (instance == null) {
                GameObject obj = new GameObject("ResourcesManager");
                instance = obj.AddComponent<ResourcesManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Text of a saved file, or an empty string when there is none yet.
    /// </summary>
    public static string LoadSaveFile(string path) {
        return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
    }

    public ResourceAssetData LoadResourcesData(string path) {
        ResourceAssetData data = new ResourceAssetData();
        data.MemoryData = Resources.Load(path);
        return data;
    }

    /// <summary>
    /// Loads under way.
    /// </summary>
    public int LoadingCount { get; private set; }

    public void LoadResourcesDataAsync(string path, Action<ResourceAssetData> callBack) {
        ResourceRequest request = Resources.LoadAsync(path);
        LoadingCount++;
        request.completed += (op) => {
            LoadingCount--;
            ResourceAssetData data = new ResourceAssetData();
            data.MemoryData = request.asset;
            if (callBack != null) {
                callBack(data);
            }
        };
    }
}
