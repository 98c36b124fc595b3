// Stand-in for Unity's CircleCollider2D: a circle of radius around its position, scaled by the larger of the x/y scales.
using System;

namespace UnityEngine
{
    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; Reshaped(); } }

        internal override void BuildShape(Transform t)
        {
            isCircle = true;
            worldCenter = t.position;
            Vector3 s = t.lossyScale;
            worldRadius = m_Radius * MathF.Max(MathF.Abs(s.x), MathF.Abs(s.y));
        }
    }
}
