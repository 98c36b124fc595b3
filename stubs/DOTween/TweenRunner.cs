// Stand-in for DOTween's update loop (not in DOTween's API): the player loop advances every live tween here.
using System.Collections.Generic;

namespace DG.Tweening
{
    public static class TweenRunner
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween) { tweens.Add(tween); }

        // Advances every tween by dt seconds of scaled time; tweens of destroyed targets are dropped.
        public static void Update(float dt)
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (tween.target == null || tween.Step(dt)) tweens.Remove(tween);
            }
        }

        public static void Clear() { tweens.Clear(); }
    }
}
