using UnityEngine;

/// <summary>
/// Reuses scene objects by name instead of destroying them.
/// </summary>
public class ObjectPool : MonoBehaviour {
    static ObjectPool s_instance = null;

    public static ObjectPool instance {
        get {
            if (s_instance == null) {
                GameObject obj = new GameObject("ObjectPool");
                s_instance = obj.AddComponent<ObjectPool>();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// A pooled object named name, else a copy of prefab (null if prefab is null).
    /// </summary>
    public GameObject getInstance(string name, GameObject prefab) {
        return null;
    }

    /// <summary>
    /// A pooled object named name, else one loaded from the resources, put under parent.
    /// </summary>
    public GameObject CreateInstance(GameObject parent, string name) {
        return null;
    }

    /// <summary>
    /// Hides the object and keeps it for reuse.
    /// </summary>
    public void destroy_usePool(GameObject obj) {
    }

    /// <summary>
    /// Plays the effect named fxName under parent at pos for time seconds.
    /// </summary>
    public void AddFX(Transform parent, string fxName, float time, bool isLocal, Vector3 pos) {
    }
}
