// Stand-in for Unity's WaitForEndOfFrame: a coroutine yield that resumes at the end of the current frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame
    {
    }
}
