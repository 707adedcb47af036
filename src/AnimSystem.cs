/*
 * This is a small tween engine. Each public call builds an apply function that maps eased progress
 * to a property and registers it through Add. A hidden runner object, created on first use, calls
 * Step every frame. Step advances every tween in the shared list, applies the eased value, and
 * removes and finishes each tween that is done. Stopping goes through the same list, so any caller
 * can cancel tweens by object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens of position, rotation, scale and colour, moved every frame by a runner object. A
/// finished tween calls back with the animated object first, then the extra parameters.
/// </summary>
public static class AnimSystem {
    /// <summary>
    /// One running tween. Elapsed counts seconds on scaled or unscaled time, as ignoreTimeScale
    /// chooses; apply receives the eased fraction.
    /// </summary>
    class Anim {
        public GameObject target;
        public float time;
        public float elapsed;
        public InteType interp;
        public RepeatType repeat;
        public bool ignoreTimeScale;
        public Action<float> apply;
        public Action<object[]> callBack;
        public object[] parameter;
    }

    class Runner : MonoBehaviour {
        void Update() {
            Step();
        }
    }

    /// <summary>
    /// All live tweens share one static list, which Step, StopAnim and StopAll all change.
    /// </summary>
    static List<Anim> anims = new List<Anim>();
    static Runner runner;

    static void Add(GameObject target, float time, InteType interp, RepeatType repeat, bool ignoreTimeScale,
                    Action<float> apply, Action<object[]> callBack, object[] parameter) {
        // The runner is created lazily, and again if it has been destroyed, since Unity's null
        // check reports a destroyed object as null.
        if (runner == null) {
            runner = new GameObject("AnimSystem").AddComponent<Runner>();
        }
        Anim anim = new Anim();
        anim.target = target;
        // The time is kept above zero so the fraction below never divides by zero; a 0 s tween
        // finishes on the next Step.
        anim.time = Mathf.Max(0.0001f, time);
        anim.interp = interp;
        anim.repeat = repeat;
        anim.ignoreTimeScale = ignoreTimeScale;
        anim.apply = apply;
        anim.callBack = callBack;
        anim.parameter = parameter;
        // The start value is applied at once, so the object shows it before the first Step.
        apply(0);
        anims.Add(anim);
    }

    static void Step() {
        // The loop runs over a copy because apply and callbacks may add or stop tweens during the
        // loop. The Contains check skips any tween removed earlier in the same pass.
        foreach (Anim anim in anims.ToArray()) {
            if (!anims.Contains(anim)) {
                continue;
            }
            // Unity reports a destroyed object as == null while the reference is still set. Tweens
            // on destroyed objects are dropped without a callback, but a truly null target (from
            // CustomMethodToVector3) keeps running.
            if (anim.target == null && !ReferenceEquals(anim.target, null)) {
                anims.Remove(anim);
                continue;
            }
            anim.elapsed += anim.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (anim.elapsed < anim.time) {
                // The fraction is eased before it is applied. For example, 0.15 s into a 0.3 s
                // OutCubic tween gives t 0.5, and the eased value is 1 − 0.5³ = 0.875.
                anim.apply(Ease(anim.interp, anim.elapsed / anim.time));
                continue;
            }
            // Exactly 1 is applied at the end, so the final value is reached even when the last
            // frame overshoots the time.
            anim.apply(1);
            if (anim.repeat == RepeatType.Loop) {
                // A loop keeps its overshoot: elapsed 0.35 on a 0.3 s tween restarts at 0.05. A
                // loop never finishes or calls back; it stops only through StopAnim, StopAll or
                // its object being destroyed.
                anim.elapsed -= anim.time;
                continue;
            }
            // The tween is removed before its callback, so a callback can start a new tween on the
            // same object without that tween being affected.
            anims.Remove(anim);
            Finish(anim);
        }
    }

    static void Finish(Anim anim) {
        if (anim.callBack == null) {
            return;
        }
        // The callback receives the target first and then any extra parameters, for example
        // [target, p1, p2].
        List<object> args = new List<object>();
        args.Add(anim.target);
        if (anim.parameter != null) {
            args.AddRange(anim.parameter);
        }
        anim.callBack(args.ToArray());
    }

    /// <summary>
    /// The ease curves take t from 0 to 1 and give 0 at t 0 and 1 at t 1. InBack dips below 0
    /// early: at t 0.3 it is about −0.08. That is why the apply functions use LerpUnclamped.
    /// </summary>
    static float Ease(InteType interp, float t) {
        switch (interp) {
            case InteType.InQuad: return t * t;
            case InteType.InCubic: return t * t * t;
            case InteType.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
            case InteType.OutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
            case InteType.InBack: return t * t * (2.70158f * t - 1.70158f);
            default: return t;
        }
    }

    static Action<float> Position(GameObject go, Vector3 from, Vector3 to, bool isLocal) {
        return (t) => {
            Vector3 p = Vector3.LerpUnclamped(from, to, t);
            if (isLocal) {
                go.transform.localPosition = p;
            } else {
                go.transform.position = p;
            }
        };
    }

    public static void Move(GameObject animObject, Vector3 to, float time) {
        Move(animObject, to, time, InteType.Default, false, null);
    }

    public static void Move(GameObject animObject, Vector3 to, float time, InteType interp, bool isLocal, Action<object[]> callBack) {
        // The start is read when the call is made, so it begins wherever the object is at that
        // moment.
        Vector3 from = isLocal ? animObject.transform.localPosition : animObject.transform.position;
        Move(animObject, from, to, time, interp, isLocal, callBack);
    }

    public static void Move(GameObject animObject, Vector3 from, Vector3 to, float time, InteType interp, bool isLocal,
                            Action<object[]> callBack, params object[] parameter) {
        Add(animObject, time, interp, RepeatType.Once, false, Position(animObject, from, to, isLocal), callBack, parameter);
    }

    public static void Move(GameObject animObject, Vector3 from, Vector3 to, float time, InteType interp, RepeatType repeatType,
                            bool isLocal, Action<object[]> callBack = null) {
        Add(animObject, time, interp, repeatType, false, Position(animObject, from, to, isLocal), callBack, null);
    }

    public static void Rotate(GameObject animObject, Vector3 from, Vector3 to, float time, InteType interp, RepeatType repeatType,
                              bool isLocal, Action<object[]> callBack = null) {
        Add(animObject, time, interp, repeatType, false, (t) => {
            Vector3 e = Vector3.LerpUnclamped(from, to, t);
            if (isLocal) {
                animObject.transform.localEulerAngles = e;
            } else {
                animObject.transform.eulerAngles = e;
            }
        }, callBack, null);
    }

    public static void Scale(GameObject animObject, Vector3 to, float time) {
        Vector3 from = animObject.transform.localScale;
        Add(animObject, time, InteType.Default, RepeatType.Once, false, (t) => {
            animObject.transform.localScale = Vector3.LerpUnclamped(from, to, t);
        }, null, null);
    }

    /// <summary>
    /// Moves along a curve bent by the control offsets (x, y) from the middle of the way.
    /// </summary>
    public static void BezierMove(GameObject animObject, Vector3 from, Vector3 to, float time, InteType interp, bool isLocal,
                                  PathType pathType, float[] bezierControlPoints, Action<object[]> callBack, params object[] parameter) {
        // The control point is the midpoint plus (x, y) offsets, so the array needs at least one
        // element. From (0,0) to (100,0) with [0, 50], the control point is (50,50), and the point
        // at t 0.5 is (50,25).
        Vector3 control = (from + to) * 0.5f + new Vector3(bezierControlPoints[0], bezierControlPoints.Length > 1 ? bezierControlPoints[1] : 0, 0);
        Add(animObject, time, interp, RepeatType.Once, false, (t) => {
            Vector3 p = from * ((1 - t) * (1 - t)) + control * (2 * t * (1 - t)) + to * (t * t);
            if (isLocal) {
                animObject.transform.localPosition = p;
            } else {
                animObject.transform.position = p;
            }
        }, callBack, parameter);
    }

    public static void UguiAlpha(GameObject animObject, float from, float to, float time) {
        UguiAlpha(animObject, from, to, time, InteType.Default, false, null);
    }

    /// <summary>
    /// Fades every UI graphic of the object and its children.
    /// </summary>
    public static void UguiAlpha(GameObject animObject, float from, float to, float time, InteType interp, bool isIgnoreTimeScale,
                                 Action<object[]> callBack) {
        // Graphics are collected once, including inactive ones; children added later are not
        // faded.
        Graphic[] graphics = animObject.GetComponentsInChildren<Graphic>(true);
        Add(animObject, time, interp, RepeatType.Once, isIgnoreTimeScale, (t) => {
            foreach (Graphic g in graphics) {
                Color c = g.color;
                // Only alpha changes; each graphic keeps its own colour.
                c.a = Mathf.LerpUnclamped(from, to, t);
                g.color = c;
            }
        }, callBack, null);
    }

    /// <summary>
    /// Fades every sprite of the object and its children.
    /// </summary>
    public static void AlphaTo(GameObject animObject, float from, float to, float time) {
        SpriteRenderer[] sprites = animObject.GetComponentsInChildren<SpriteRenderer>(true);
        Add(animObject, time, InteType.Default, RepeatType.Once, false, (t) => {
            foreach (SpriteRenderer s in sprites) {
                Color c = s.color;
                c.a = Mathf.LerpUnclamped(from, to, t);
                s.color = c;
            }
        }, null, null);
    }

    public static void CustomMethodToVector3(Action<Vector3> method, Vector3 from, Vector3 to, float time, InteType interp) {
        // This tween has no object, so the destroyed-object check never removes it, and it never
        // calls back.
        Add(null, time, interp, RepeatType.Once, false, (t) => method(Vector3.LerpUnclamped(from, to, t)), null, null);
    }

    /// <summary>
    /// A tween of any value on real time (for windows, which also open while the game is paused).
    /// </summary>
    public static void UguiTween(GameObject animObject, float time, Action<float> apply, Action<object[]> callBack) {
        // This is the only public tween on unscaled time, so it keeps running while the game's
        // time scale is zero.
        Add(animObject, time, InteType.OutCubic, RepeatType.Once, true, apply, callBack, null);
    }

    /// <summary>
    /// Stops the object's tweens where they are, calling back when asked.
    /// </summary>
    public static void StopAnim(GameObject animObject, bool isCallBack) {
        foreach (Anim anim in anims.ToArray()) {
            // Stopped values stay wherever the last Step left them.
            if (anim.target == animObject) {
                anims.Remove(anim);
                if (isCallBack) {
                    // The callback receives the same arguments as a finished tween, even though
                    // the values never reached their end.
                    Finish(anim);
                }
            }
        }
    }

    /// <summary>
    /// Stops every tween where it is, without its callback; gives the objects of the tweens that
    /// had one.
    /// </summary>
    public static List<GameObject> StopAll() {
        // Targets are collected before the list is cleared, so the caller knows which objects'
        // callbacks will now never run.
        List<GameObject> dropped = anims.FindAll(a => a.callBack != null).ConvertAll(a => a.target);
        anims.Clear();
        return dropped;
    }
}
