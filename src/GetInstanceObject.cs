/*
 * These helpers give named prefabs and their instances from Resources/Prefabs. A missing prefab is
 * logged and gives null, so callers must check the result. Instances are named after the prefab,
 * without the clone suffix.
 */
using UnityEngine;

/// <summary>
/// Named prefabs under Resources/Prefabs and their instances.
/// </summary>
public static class GetInstanceObject {
    public static GameObject GetInstance(string prefabName) {
        GameObject prefab = GetPrefab(prefabName);
        if (prefab == null) {
            return null;
        }
        GameObject obj = Object.Instantiate(prefab);
        obj.name = prefabName;
        return obj;
    }

    /// <summary>
    /// An instance placed under the parent at its origin.
    /// </summary>
    public static GameObject GetInstance(GameObject parent, string prefabName) {
        GameObject prefab = GetPrefab(prefabName);
        if (prefab == null) {
            return null;
        }
        // The instance is created under the parent and keeps the prefab's local rotation and
        // scale; only its local position is reset below.
        GameObject obj = Object.Instantiate(prefab, parent.transform);
        obj.name = prefabName;
        obj.transform.localPosition = Vector3.zero;
        return obj;
    }

    public static GameObject GetPrefab(string prefabName) {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/" + prefabName);
        if (prefab == null) {
            Debug.LogError("No prefab: " + prefabName);
        }
        return prefab;
    }
}
