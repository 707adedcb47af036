using System;
using UnityEngine;

/// <summary>
/// Tween animations of positions, rotations, scales and alpha. A callback gets the extra
/// parameters given to the call (for instance the animated object).
/// </summary>
public static class AnimSystem {
    public static void Move(GameObject animObject, Vector3 to, float time) {
    }

    public static void Move(GameObject animObject, Vector3 to, float time, InteType interp, bool isLocal, Action<object[]> callBack) {
    }

    public static void Move(GameObject animObject, Vector3 from, Vector3 to, float time, InteType interp, bool isLocal,
                            Action<object[]> callBack, params object[] parameter) {
    }

    public static void Move(GameObject animObject, Vector3 from, Vector3 to, float time, InteType interp, RepeatType repeatType,
                            bool isLocal, Action<object[]> callBack = null) {
    }

    public static void Rotate(GameObject animObject, Vector3 from, Vector3 to, float time, InteType interp, RepeatType repeatType,
                              bool isLocal, Action<object[]> callBack = null) {
    }

    public static void Scale(GameObject animObject, Vector3 to, float time) {
    }

    public static void BezierMove(GameObject animObject, Vector3 from, Vector3 to, float time, InteType interp, bool isLocal,
                                  PathType pathType, float[] bezierControlPoints, Action<object[]> callBack, params object[] parameter) {
    }

    /// <summary>
    /// Alpha of the UI graphics under the object.
    /// </summary>
    public static void UguiAlpha(GameObject animObject, float from, float to, float time) {
    }

    public static void UguiAlpha(GameObject animObject, float from, float to, float time, InteType interp, bool isIgnoreTimeScale,
                                 Action<object[]> callBack) {
    }

    /// <summary>
    /// Alpha of the renderers under the object.
    /// </summary>
    public static void AlphaTo(GameObject animObject, float from, float to, float time) {
    }

    /// <summary>
    /// Calls method every frame with a value going from from to to.
    /// </summary>
    public static void CustomMethodToVector3(Action<Vector3> method, Vector3 from, Vector3 to, float time, InteType interp) {
    }

    /// <summary>
    /// Stops the animations of the object; isCallBack says whether their callbacks still run.
    /// </summary>
    public static void StopAnim(GameObject animObject, bool isCallBack) {
    }
}
