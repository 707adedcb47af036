using System;
using UnityEngine;

/// <summary>
/// A stamp-like animation: the target shrinks from twice its size to its own.
/// </summary>
public class DoTweenAnimtions : MonoBehaviour {
    public float time = 0.3f;

    public void PlayAnim(string animName, Transform target, Action callBack = null) {
        Vector3 size = target.localScale;
        AnimSystem.UguiTween(target.gameObject, time, (t) => {
            target.localScale = size * (2 - t);
        }, (o) => {
            if (callBack != null) {
                callBack();
            }
        });
    }
}
