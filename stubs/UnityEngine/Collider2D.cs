// Stand-in for Unity's Collider2D: a 2D shape in world space (circle or polygon) for raycasts and trigger checks.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;

        static int nextId;
        internal readonly int id = ++nextId;

        // World shape cache, rebuilt when the transform or a shape value changed.
        internal int shapeVersion;
        int cachedShapeVersion = -1, cachedTransformVersion = -1;
        Transform cachedTransform;
        internal bool isCircle;
        internal Vector2 worldCenter;
        internal float worldRadius;
        internal Vector2[] polygon;   // world points when !isCircle
        internal Vector2 min, max;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        /// <summary>World-space axis-aligned box around the shape.</summary>
        public Bounds bounds
        {
            get
            {
                UpdateShape();
                return new Bounds((Vector3)((min + max) * 0.5f), (Vector3)(max - min));
            }
        }

        internal void UpdateShape()
        {
            Transform t = transform;
            Vector3 unused = t.position;   // brings the transform's cached world values up to date
            if (t == cachedTransform && t.version == cachedTransformVersion && shapeVersion == cachedShapeVersion) return;
            BuildShape(t);
            if (isCircle)
            {
                min = worldCenter - new Vector2(worldRadius, worldRadius);
                max = worldCenter + new Vector2(worldRadius, worldRadius);
            }
            else
            {
                min = max = polygon.Length > 0 ? polygon[0] : (Vector2)t.position;
                foreach (Vector2 p in polygon)
                {
                    min = new Vector2(MathF.Min(min.x, p.x), MathF.Min(min.y, p.y));
                    max = new Vector2(MathF.Max(max.x, p.x), MathF.Max(max.y, p.y));
                }
            }
            cachedTransform = t;
            cachedTransformVersion = t.version;
            cachedShapeVersion = shapeVersion;
        }

        internal abstract void BuildShape(Transform t);

        internal void Reshaped()
        {
            shapeVersion++;
        }

        internal void SetPolygon(Transform t, Vector2[] localPoints)
        {
            isCircle = false;
            polygon = new Vector2[localPoints.Length];
            for (int i = 0; i < localPoints.Length; i++)
                polygon[i] = t.TransformPoint(localPoints[i]);
        }
    }
}
