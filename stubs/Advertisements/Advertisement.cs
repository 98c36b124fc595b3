// Stand-in for the ad service (UnityEngine.Advertisements.Advertisement): plain, no ads; an ad is ready and ends at once with the test's chosen result.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool testReady = true;
        public static ShowResult testResult = ShowResult.Finished;

        public static bool IsReady(string placementId) { return testReady; }

        public static void Show(string placementId, ShowOptions options)
        {
            if (testReady && options != null && options.resultCallback != null)
                options.resultCallback(testResult);
        }

        public static void ResetForTest()
        {
            testReady = true;
            testResult = ShowResult.Finished;
        }
    }
}
