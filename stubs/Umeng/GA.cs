// Stand-in for the Umeng level analytics (Umeng.GA): plain no-ops, record nothing.
namespace Umeng
{
    public static class GA
    {
        public static void StartLevel(string level) { }
        public static void FinishLevel(string level) { }
        public static void FailLevel(string level) { }
    }
}
