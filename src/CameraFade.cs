/*
 * This is a lazily created singleton screen fade. It only changes alpha, from 0 (clear) to 1
 * (black), on unscaled time; it draws nothing itself. Each fade starts from the current alpha, so
 * a fade begun mid-way continues from there. Two fades running at once both write alpha.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the screen to black and back, on real time; the callbacks come at full black and at the
/// end.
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
    /// 0 is clear, 1 is black.
    /// </summary>
    public float alpha;

    public void FadeIn(float time, Action callBack) {
        StartCoroutine(Fade(1, time, callBack));
    }

    public void FadeOut(float time, Action callBack) {
        StartCoroutine(Fade(0, time, callBack));
    }

    public void FadeInToOut(float fadeInTime, float waitTime, float fadeOutTime, Action afterFadeIn, Action afterFadeOut = null) {
        StartCoroutine(FadeInToOutAnim(fadeInTime, waitTime, fadeOutTime, afterFadeIn, afterFadeOut));
    }

    IEnumerator FadeInToOutAnim(float fadeInTime, float waitTime, float fadeOutTime, Action afterFadeIn, Action afterFadeOut) {
        // Yielding a nested IEnumerator makes the coroutine wait until that fade ends, so
        // afterFadeIn runs at full black before the wait starts.
        yield return Fade(1, fadeInTime, afterFadeIn);
        // The wait uses real time, so it still ends while the game is paused.
        yield return new WaitForSecondsRealtime(waitTime);
        yield return Fade(0, fadeOutTime, afterFadeOut);
    }

    IEnumerator Fade(float to, float time, Action callBack) {
        float from = alpha;
        // From 0 to 1 over 0.5 s, a frame 0.25 s in sets alpha to 0.5. A time of 0 skips the loop,
        // so alpha jumps and the callback runs in the same frame.
        for (float t = 0; t < time; t += Time.unscaledDeltaTime) {
            alpha = Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        alpha = to;
        if (callBack != null) {
            callBack();
        }
    }
}
