using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps objects that are no longer shown, by name, to hand them out again instead of making new
/// ones.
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

    Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();
    HashSet<GameObject> handedOut = new HashSet<GameObject>();

    /// <summary>
    /// A kept object of that name, made active; else a new one from the prefab; null when neither.
    /// </summary>
    public GameObject getInstance(string name, GameObject prefab) {
        List<GameObject> list;
        if (pool.TryGetValue(name, out list)) {
            while (list.Count > 0) {
                GameObject obj = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                if (obj != null) {
                    obj.transform.SetParent(null);
                    obj.SetActive(true);
                    handedOut.Add(obj);
                    return obj;
                }
            }
        }
        if (prefab == null) {
            return null;
        }
        GameObject created = Instantiate(prefab);
        created.name = name;
        created.SetActive(true);
        handedOut.Add(created);
        return created;
    }

    public GameObject CreateInstance(GameObject parent, string name) {
        GameObject obj = getInstance(name, GetInstanceObject.GetPrefab(name));
        if (obj != null && parent != null) {
            obj.transform.SetParent(parent.transform);
        }
        return obj;
    }

    public void destroy_usePool(GameObject obj) {
        if (obj == null) {
            return;
        }
        handedOut.Remove(obj);
        obj.SetActive(false);
        obj.transform.SetParent(transform);
        List<GameObject> list;
        if (!pool.TryGetValue(obj.name, out list)) {
            list = new List<GameObject>();
            pool[obj.name] = list;
        }
        if (!list.Contains(obj)) {
            list.Add(obj);
        }
    }

    /// <summary>
    /// Takes back those of the objects that it handed out (their tweens stopped before the
    /// callbacks that would have returned them).
    /// </summary>
    public void TakeBack(List<GameObject> objs) {
        foreach (GameObject obj in objs) {
            if (handedOut.Contains(obj)) {
                destroy_usePool(obj);
            }
        }
    }

    /// <summary>
    /// Shows an effect at the position (local to the parent when isLocal) for the given seconds.
    /// </summary>
    public void AddFX(Transform parent, string fxName, float time, bool isLocal, Vector3 pos) {
        GameObject fx = CreateInstance(parent != null ? parent.gameObject : null, fxName);
        if (fx == null) {
            return;
        }
        if (isLocal) {
            fx.transform.localPosition = pos;
        } else {
            fx.transform.position = pos;
        }
        TimerCallBackUtility.SetCallOnceTimer(time, () => {
            destroy_usePool(fx);
        }).autoDestroyOnFinish = true;
    }
}
