using UnityEngine;

/// <summary>
/// Creates scene objects from the prefabs in the resources.
/// </summary>
public static class GetInstanceObject {
    /// <summary>
    /// A new object made from the prefab named prefabName.
    /// </summary>
    public static GameObject GetInstance(string prefabName) {
        return null;
    }

    /// <summary>
    /// A new object made from the prefab named prefabName, put under parent.
    /// </summary>
    public static GameObject GetInstance(GameObject parent, string prefabName) {
        return null;
    }

    public static GameObject GetPrefab(string prefabName) {
        return null;
    }
}
