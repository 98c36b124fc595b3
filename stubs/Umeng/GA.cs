// Stand-in for the Umeng level analytics (Umeng.GA): plain, records the calls in Events.
using System.Collections.Generic;

namespace Umeng
{
    public static class GA
    {
        public static List<string> Events = new List<string>();

        public static void StartLevel(string level) { Events.Add("StartLevel " + level); }
        public static void FinishLevel(string level) { Events.Add("FinishLevel " + level); }
        public static void FailLevel(string level) { Events.Add("FailLevel " + level); }

        public static void ResetForTest() { Events.Clear(); }
    }
}
