// Stand-in for DOTween (DG.Tweening): tweens that change a value over a duration, advanced once
// a frame by the engine's frame loop with the scaled Time.deltaTime, ending exactly at the end value.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;

        /// <summary>Advances the tween; returns true when it is over.</summary>
        internal abstract bool Advance(float deltaTime);
    }

    public abstract class Tweener : Tween { }

    /// <summary>The running tweens, advanced after the scripts' Update of each frame.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> running = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween tween)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.OnFrame += Update;
            }
            running.Add(tween);
        }

        static void Update()
        {
            foreach (var tween in running.ToArray())
            {
                bool done;
                try { done = tween.Advance(Time.deltaTime); }
                catch (System.Exception e) { Debug.LogException(e); done = true; }
                if (done) running.Remove(tween);
            }
        }
    }

    /// <summary>Moves a Graphic's color from its value at the start to the end value.</summary>
    internal sealed class ColorTweener : Tweener
    {
        readonly UnityEngine.UI.Graphic target;
        readonly Color endValue;
        Color startValue;
        bool started;

        internal ColorTweener(UnityEngine.UI.Graphic target, Color endValue, float duration)
        {
            this.target = target;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override bool Advance(float deltaTime)
        {
            // A destroyed target ends the tween, as DOTween's safe mode does.
            if (target == null) return true;
            if (!started)
            {
                started = true;
                startValue = target.color;
            }
            elapsed += deltaTime;
            if (duration <= 0f || elapsed >= duration)
            {
                target.color = endValue;
                return true;
            }
            target.color = Color.Lerp(startValue, endValue, elapsed / duration);
            return false;
        }
    }
}
