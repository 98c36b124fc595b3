// Stand-in for Unity's Rigidbody2D: only marks the moving side of trigger pairs (no simulation).
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
    }
}
