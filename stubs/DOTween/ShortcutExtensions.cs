// Stand-in for DOTween's ShortcutExtensions: the DO* tween shortcuts on Unity objects.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Moves target.localPosition to endValue over duration seconds of scaled time.
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Tweener tween = new Tweener(target, target.localPosition, endValue, duration);
            TweenRunner.Add(tween);
            return tween;
        }
    }
}
