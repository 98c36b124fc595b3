// Stand-in for Unity's Resources: text files from <program folder>/Resources, prefabs the host registers, placeholder sprites.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".json" };
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>Stand-in only: Load&lt;GameObject&gt;(path) returns prefab from now on.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefabs[path] = prefab;
        }

        /// <summary>TextAsset from Resources/path(.txt|.json), GameObject from RegisterPrefab, Sprite as a placeholder named by path; else null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                GameObject prefab;
                return prefabs.TryGetValue(path, out prefab) && prefab != null ? (T)(Object)prefab : null;
            }
            if (typeof(T) == typeof(Sprite))
            {
                Sprite s;
                if (!sprites.TryGetValue(path, out s)) sprites[path] = s = new Sprite { name = Path.GetFileName(path) };
                return (T)(Object)s;
            }
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in textExtensions)
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file)) return (T)(Object)ReadText(file);
                }
            }
            return null;
        }

        static TextAsset ReadText(string file)
        {
            return new TextAsset(File.ReadAllText(file, Encoding.UTF8)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        internal static void Reset()
        {
            prefabs.Clear();
            sprites.Clear();
        }
    }
}
