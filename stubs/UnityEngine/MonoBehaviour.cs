// Stand-in for Unity's MonoBehaviour: a script; PlayerLoop sends it Unity's messages and runs its coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, startQueued, isOn;
        internal Messages messages;

        /// <summary>Runs routine at once up to its first yield, then resumes it from the player loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, routine);
        }
    }
}
