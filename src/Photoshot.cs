using System;
using UnityEngine;

/// <summary>
/// Takes screenshots for sharing.
/// </summary>
public class Photoshot : MonoBehaviour {
    static Photoshot instance = null;

    public static Photoshot Instance {
        get {
            if (instance == null) {
                GameObject obj = new GameObject("Photoshot");
                instance = obj.AddComponent<Photoshot>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Saves a screenshot at the end of the frame; callBack gets its file path.
    /// </summary>
    public void CaptureScreenshot(Action<string> callBack) {
    }
}
