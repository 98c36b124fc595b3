// Stand-in for UnityEngine.RaycastHit: the 3D hit record; the scripts only declare one, so it holds nothing.
namespace UnityEngine
{
    public struct RaycastHit
    {
    }
}
