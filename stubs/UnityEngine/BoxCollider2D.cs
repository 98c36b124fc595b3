// Stand-in for Unity's BoxCollider2D: a rectangle of size around its position, turned and scaled with its transform.
namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; Reshaped(); } }

        internal override void BuildShape(Transform t)
        {
            float x = m_Size.x * 0.5f, y = m_Size.y * 0.5f;
            SetPolygon(t, new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) });
        }
    }
}
