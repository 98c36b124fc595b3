// Stand-in for Unity's Transform: position, rotation and scale in a parent/child hierarchy (world values cached; skew ignored).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;

        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        // World values cached until this transform or an ancestor changes; version counts recomputations.
        private bool dirty = true;
        private Vector3 worldPosition, worldScale;
        private Quaternion worldRotation;
        internal int version;

        internal Transform() { }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; MarkDirty(); } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; MarkDirty(); } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; MarkDirty(); } }

        public Vector3 position
        {
            get { UpdateWorld(); return worldPosition; }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { UpdateWorld(); return worldRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale { get { UpdateWorld(); return worldScale; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public Vector3 TransformPoint(Vector3 point)
        {
            UpdateWorld();
            return worldPosition + worldRotation * Vector3.Scale(worldScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            UpdateWorld();
            Vector3 p = Quaternion.Inverse(worldRotation) * (point - worldPosition);
            return new Vector3(Div(p.x, worldScale.x), Div(p.y, worldScale.y), Div(p.z, worldScale.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        // ---- hierarchy ----

        /// <summary>Setting the parent keeps the world position, rotation and scale (like SetParent(p, true)).</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            AttachTo(p, worldPositionStays);
            PlayerLoop.RefreshActivation(gameObject);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Finds a descendant by a path of child names ("a/b"), active or not.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        /// <summary>Changes the parent without activation messages (PlayerLoop refreshes afterwards).</summary>
        internal void AttachTo(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            for (Transform a = p; a != null; a = a.parentTransform)
                if (a == this) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            ForceDirty();
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                if (p != null)
                {
                    Vector3 ps = p.lossyScale;
                    scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                }
                localScale = scale;
            }
        }

        /// <summary>Takes the place of old (same parent slot, children and local values): used to turn a Transform into a RectTransform.</summary>
        internal void ReplaceTransform(Transform old)
        {
            m_LocalPosition = old.m_LocalPosition;
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentTransform = this;
            old.parentTransform = null;
            old.children.Clear();
            ForceDirty();
        }

        /// <summary>Detaches from the parent (the object is being destroyed).</summary>
        internal void Detach()
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = null;
        }

        void MarkDirty()
        {
            if (dirty) return;   // a dirty transform has only dirty descendants
            dirty = true;
            foreach (Transform c in children) c.MarkDirty();
        }

        void ForceDirty()
        {
            dirty = true;
            foreach (Transform c in children) c.ForceDirty();
        }

        void UpdateWorld()
        {
            if (!dirty) return;
            if (parentTransform == null)
            {
                worldPosition = m_LocalPosition;
                worldRotation = m_LocalRotation;
                worldScale = m_LocalScale;
            }
            else
            {
                Transform p = parentTransform;
                p.UpdateWorld();
                worldPosition = p.worldPosition + p.worldRotation * Vector3.Scale(p.worldScale, m_LocalPosition);
                worldRotation = p.worldRotation * m_LocalRotation;
                worldScale = Vector3.Scale(p.worldScale, m_LocalScale);
            }
            dirty = false;
            version++;
        }
    }
}
