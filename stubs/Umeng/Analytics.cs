// Stand-in for the Umeng event analytics (Umeng.Analytics): plain no-op, records nothing.
namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId) { }
    }
}
