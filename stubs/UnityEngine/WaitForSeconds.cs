// Stand-in for Unity's WaitForSeconds: a coroutine yield that resumes after that many seconds of scaled time.
namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
