// Stand-in for Unity's RaycastHit2D: what Physics2D.Raycast hit (collider null when nothing).
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
    }
}
