// Stand-in for DOTween's UI shortcuts (DG.Tweening.ShortcutExtensions46): DOColor on a UI Image.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        /// <summary>Tweens the image's color to endValue over duration seconds of scaled time.</summary>
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            var tween = new ColorTweener(target, endValue, duration);
            TweenManager.Add(tween);
            return tween;
        }
    }
}
