/*
 * This is a reusable open and close animation for a dialog. Initialize stores the objects and the
 * start and end values, and it must come first. OpenAni and CloseAni both drive one shared
 * progress value k through a single real-time tween; k fades the backdrop, moves the panel and
 * resizes it together. The close button stays hidden while either animation runs and appears only
 * after an open finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The open and close animation of a dialog: the black backdrop fades in, the light panel slides in
/// and grows, then the close button shows; closing plays it backwards.
/// </summary>
public class AniUIOpen01 {
    const float time = 0.3f;
    GameObject black, lightBG, mask, closeButton;
    /// <summary>
    /// This scales the backdrop's full alpha: a fully open dialog has alpha toColor × 0.6.
    /// </summary>
    float toColor;
    Vector3 bgFrom, bgTo;
    Vector2 sizeFrom, sizeTo;

    public void Initialize(GameObject black, float toColor, GameObject lightBG, Vector3 bgFrom, Vector3 bgTo,
                           Vector2 sizeFrom, Vector2 sizeTo, GameObject mask, GameObject closeButton) {
        this.black = black;
        this.toColor = toColor;
        this.lightBG = lightBG;
        this.bgFrom = bgFrom;
        this.bgTo = bgTo;
        this.sizeFrom = sizeFrom;
        this.sizeTo = sizeTo;
        this.mask = mask;
        this.closeButton = closeButton;
    }

    public void OpenAni(Action<object[]> callBack) {
        closeButton.SetActive(false);
        // Opening runs k from 0 to 1; the close button comes back before the caller's callback
        // runs.
        Play(0, 1, (o) => {
            closeButton.SetActive(true);
            if (callBack != null) {
                callBack(o);
            }
        });
    }

    public void CloseAni(Action<object[]> callBack) {
        closeButton.SetActive(false);
        // Closing runs k from 1 to 0 and leaves the close button hidden.
        Play(1, 0, callBack);
    }

    void Play(float from, float to, Action<object[]> callBack) {
        Image backdrop = black.GetComponent<Image>();
        RectTransform panel = lightBG.GetComponent<RectTransform>();
        // The tween is attached to lightBG, runs on unscaled time with OutCubic easing, and can be
        // stopped with AnimSystem.StopAnim(lightBG).
        AnimSystem.UguiTween(lightBG, time, (t) => {
            float k = Mathf.LerpUnclamped(from, to, t);
            if (backdrop != null) {
                // The backdrop is optional; without an Image, only the panel animates. With
                // toColor 1 and k 0.5, the alpha is 0.3.
                backdrop.color = new Color(0, 0, 0, toColor * 0.6f * k);
            }
            panel.localPosition = Vector3.LerpUnclamped(bgFrom, bgTo, k);
            // Size is interpolated the same way as position, so the two always stay in step.
            panel.sizeDelta = sizeFrom + (sizeTo - sizeFrom) * k;
        }, callBack);
    }
}
