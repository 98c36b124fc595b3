// Stand-in for Unity's LineRenderer: keeps the line's points (grows to the highest index set); nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class LineRenderer : Component
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= m_Positions.Length) Array.Resize(ref m_Positions, index + 1);
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }
}
