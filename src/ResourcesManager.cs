using System;
using UnityEngine;

/// <summary>
/// Loads the game's resources by path.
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
    /// The text of a saved file, or null if there is none.
    /// </summary>
    public static string LoadSaveFile(string path) {
        return null;
    }

    public ResourceAssetData LoadResourcesData(string path) {
        return null;
    }

    /// <summary>
    /// Loads later; callBack gets the loaded asset.
    /// </summary>
    public void LoadResourcesDataAsync(string path, Action<ResourceAssetData> callBack) {
    }
}
