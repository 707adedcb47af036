using UnityEngine;

/// <summary>
/// Component singleton: Instance is the existing T in the scene, else a new GameObject named after
/// T that carries it.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour {
    static T instance = null;

    public static T Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<T>();
                if (instance == null) {
                    GameObject obj = new GameObject(typeof(T).Name);
                    instance = obj.AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
