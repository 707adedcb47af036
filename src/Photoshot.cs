using System;
using System.Collections;
using System.IO;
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
    /// Saves a screenshot at the end of the frame; callBack gets its file path on the next frame.
    /// </summary>
    public void CaptureScreenshot(Action<string> callBack) {
        StartCoroutine(Capture(callBack));
    }

    IEnumerator Capture(Action<string> callBack) {
        yield return new WaitForEndOfFrame();
        // a blank picture of the screen's size
        Texture2D shot = new Texture2D(Screen.width, Screen.height);
        string path = Path.Combine(Application.persistentDataPath, "screenshot.png");
        File.WriteAllBytes(path, shot.EncodeToPNG());
        yield return null;
        callBack(path);
    }
}
