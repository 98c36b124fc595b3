// Stand-in helper for Unity's message dispatch: finds Awake, Update... by name (public or not, also in base classes) and calls them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        public MethodInfo Awake, Start, Update, FixedUpdate, OnEnable, OnDisable, OnGUI, OnTriggerEnter2D, OnApplicationQuit, OnDestroy;

        static readonly Dictionary<Type, Messages> tables = new Dictionary<Type, Messages>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> found = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        public static Messages Of(MonoBehaviour mb)
        {
            if (mb.messages != null) return mb.messages;
            Type t = mb.GetType();
            Messages m;
            if (!tables.TryGetValue(t, out m))
            {
                m = new Messages
                {
                    Awake = Find(t, "Awake"), Start = Find(t, "Start"), Update = Find(t, "Update"),
                    FixedUpdate = Find(t, "FixedUpdate"), OnEnable = Find(t, "OnEnable"), OnDisable = Find(t, "OnDisable"),
                    OnGUI = Find(t, "OnGUI"), OnTriggerEnter2D = Find(t, "OnTriggerEnter2D"),
                    OnApplicationQuit = Find(t, "OnApplicationQuit"), OnDestroy = Find(t, "OnDestroy"),
                };
                tables[t] = m;
            }
            mb.messages = m;
            return m;
        }

        /// <summary>The most-derived instance method called name with at most one parameter, or null.</summary>
        public static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!found.TryGetValue(type, out byName)) found[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo result;
            if (byName.TryGetValue(name, out result)) return result;
            for (Type t = type; result == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1) { result = m; break; }
                }
            }
            byName[name] = result;
            return result;
        }

        /// <summary>Calls m on target; an exception is logged (as Unity does) and the loop goes on.</summary>
        public static object Invoke(MonoBehaviour target, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (Exception e)   // the method's parameters do not fit the message
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
