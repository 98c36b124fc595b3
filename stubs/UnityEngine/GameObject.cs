// Stand-in for Unity's GameObject: a named node with components, active flag, layer and tag.
// Every GameObject starts with a plain Transform; AddComponent<RectTransform>() swaps it for a RectTransform that keeps its place,
// values and children (UI objects need that so GetComponent<RectTransform>() works).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps components in a list whose first entry is always the Transform that transform casts;
    /// AddComponent, SetActive and the constructor report new objects, components and activation
    /// changes to PlayerLoop.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        public int layer;
        /// <summary>
        /// Any string is kept here, unlike Unity, whose tag setter throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";

        /// <summary>A new active scene root with a Transform.</summary>
        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.objects.Add(this);
            Attach(new Transform());
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            PlayerLoop.RefreshActivation(this);
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(Transform).IsAssignableFrom(typeof(T))) return (T)(Component)UseRectTransform();
            var c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            if (c is MonoBehaviour) PlayerLoop.UpdateState((MonoBehaviour)(Component)c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            PlayerLoop.Register(c);
        }

        internal RectTransform UseRectTransform()
        {
            Transform old = transform;
            if (old is RectTransform) return (RectTransform)old;
            var rt = new RectTransform();
            rt.go = this;
            rt.ReplaceTransform(old);
            components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (c is T) list.Add((T)(object)c);
            foreach (Transform child in transform.children)
                child.gameObject.Collect(list, includeInactive);
        }

        /// <summary>Calls the method methodName (public or not, with one parameter or none) on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null) continue;
                MethodInfo m = Messages.Find(mb.GetType(), methodName);
                if (m == null) continue;
                received = true;
                Messages.Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
