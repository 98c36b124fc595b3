// Stand-in for the Umeng event analytics (Umeng.Analytics): plain, records the event ids in Events.
using System.Collections.Generic;

namespace Umeng
{
    public static class Analytics
    {
        public static List<string> Events = new List<string>();

        public static void Event(string eventId) { Events.Add(eventId); }

        public static void ResetForTest() { Events.Clear(); }
    }
}
