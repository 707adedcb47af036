using System;
using UnityEngine;

/// <summary>
/// Fades the screen to black and back.
/// </summary>
public class CameraFade : MonoBehaviour {
    static CameraFade instance = null;

    public static CameraFade Instance {
        get {
            if (instance == null) {
                GameObject obj = new GameObject("CameraFade");
                instance = obj.AddComponent<CameraFade>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Fades to black in time seconds.
    /// </summary>
    public void FadeIn(float time, Action callBack) {
    }

    /// <summary>
    /// Fades from black in time seconds.
    /// </summary>
    public void FadeOut(float time, Action callBack) {
    }

    /// <summary>
    /// Fades to black, waits, then fades back; afterFadeIn runs while the screen is black.
    /// </summary>
    public void FadeInToOut(float fadeInTime, float waitTime, float fadeOutTime, Action afterFadeIn, Action afterFadeOut = null) {
    }
}
