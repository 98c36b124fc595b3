// Stand-in for DOTween's Tweener: one local-position move from the start value captured at creation to the end value.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, OutBounce }

    public class Tweener
    {
        internal readonly Transform target;
        readonly Vector3 from;
        readonly Vector3 to;
        readonly float duration;
        float elapsed;
        Ease ease = Ease.OutQuad;
        TweenCallback onComplete;

        internal Tweener(Transform target, Vector3 from, Vector3 to, float duration)
        {
            this.target = target;
            this.from = from;
            this.to = to;
            this.duration = duration;
        }

        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }

        // Advances by dt; returns true when the tween has ended (then it sits exactly on the end value).
        internal bool Step(float dt)
        {
            elapsed += dt;
            if (elapsed >= duration)
            {
                target.localPosition = to;
                if (onComplete != null) onComplete();
                return true;
            }
            float k = Evaluate(elapsed / duration);
            target.localPosition = from + (to - from) * k;
            return false;
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: return t * (2f - t);
            }
        }
    }
}
