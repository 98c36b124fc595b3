// Stand-in for Unity's UnityEngine.Object: base of engine objects, with Instantiate, Destroy and "destroyed equals null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Treats a destroyed object as equal to null; Instantiate rebuilds a GameObject tree, then
    /// copies serialized fields, mapping references that point inside the source tree onto their
    /// copies and keeping all other references as they are.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>
        /// Uses plain reference equality here, unlike Unity, where Equals also treats a destroyed
        /// object as equal to null.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives only the name here, unlike Unity, which appends the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, true, position, rotation);
        }

        /// <summary>Destroys obj at the end of the current frame (a GameObject with its children, or one component).</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) PlayerLoop.QueueDestroy(obj);
        }

        static T Clone<T>(T original, Transform parent, bool placeWorld, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component ? ((Component)(Object)original).gameObject : original as GameObject;
            // Only GameObjects and components can be copied here, whereas Unity also instantiates
            // other objects such as ScriptableObjects.
            if (source == null) throw new NotSupportedException("Instantiate supports GameObjects and components only.");

            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map, 0);
            }
            Transform t = copy.transform;
            if (parent != null) t.AttachTo(parent, false);
            if (placeWorld)
            {
                t.position = position;
                t.rotation = rotation;
            }
            PlayerLoop.RefreshActivation(copy);
            return (T)map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.activeSelfValue = src.activeSelfValue;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component nc;
                if (c is Transform)
                {
                    nc = c is RectTransform ? go.UseRectTransform() : go.transform;
                    CopyFields(c, nc, map, 0);
                }
                else
                {
                    nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(nc);
                }
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.AttachTo(go.transform, false);
            }
            return go;
        }

        // ---- serialized field copy (what Unity would serialize) ----

        static readonly Dictionary<Type, List<FieldInfo>> serializedFields = new Dictionary<Type, List<FieldInfo>>();
        static readonly object Skip = new object();

        static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (serializedFields.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    bool autoBacking = t.Assembly == typeof(Object).Assembly && f.Name.EndsWith(">k__BackingField");
                    if (f.IsPublic || autoBacking || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            }
            serializedFields[type] = list;
            return list;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object v = CopyValue(f.GetValue(from), f.FieldType, map, depth);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object, mapped;
                if ((object)o != null && map.TryGetValue(o, out mapped)) return mapped;
                return value;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return value;
            // Delegates and values nested deeper than 7 are left uncopied here, whereas Unity's
            // serializer stops at depth 10.
            if (typeof(Delegate).IsAssignableFrom(type) || depth > 7) return Skip;
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                if (value == null) return Array.CreateInstance(et, 0);
                var src = (Array)value;
                Array arr = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object e = CopyValue(src.GetValue(i), et, map, depth + 1);
                    if (e == Skip) return Skip;
                    arr.SetValue(e, i);
                }
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                if (value == null) return list;
                foreach (object item in (IList)value)
                {
                    object e = CopyValue(item, et, map, depth + 1);
                    if (e == Skip) return Skip;
                    list.Add(e);
                }
                return list;
            }
            // Plain [Serializable] classes of the project or the stand-in are copied by value, as Unity does.
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                if (value == null) return Activator.CreateInstance(type, true);
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }
}
