// Stand-in for Unity's PolygonCollider2D: one closed path of points (local space), turned and scaled with its transform.
namespace UnityEngine
{
    public sealed class PolygonCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = new Vector2[0];

        public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = (Vector2[])value.Clone(); Reshaped(); } }

        internal override void BuildShape(Transform t)
        {
            SetPolygon(t, m_Points);
        }
    }
}
