// Stand-in for Unity's Coroutine: a running routine of a MonoBehaviour (returned by StartCoroutine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame }

        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Wait wait;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
    }
}
