// Stand-in for Unity's Debug: messages kept in Debug.Logged and written to stderr.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Messages go to Logged and to stderr; DrawRay draws nothing here, whereas Unity shows the ray
    /// in the Scene view.
    /// </summary>
    public static class Debug
    {
        /// <summary>Stand-in only: every message logged since the last PlayerLoop.Reset.</summary>
        public static readonly List<string> Logged = new List<string>();

        public static void Log(object message)
        {
            Logged.Add(Convert.ToString(message));
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Logged.Add("Warning: " + message);
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Logged.Add("Error: " + message);
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Logged.Add("Exception: " + exception);
            Console.Error.WriteLine("Exception: " + exception);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
    }
}
