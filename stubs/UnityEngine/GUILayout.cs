// Stand-in for Unity's GUILayout: labels are collected for PlayerLoop.RunGUI instead of drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayout
    {
        internal static readonly List<string> labels = new List<string>();

        public static void Label(string text, GUIStyle style) { labels.Add(text); }
    }
}
