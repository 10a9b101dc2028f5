// Stand-in for Unity Ads (UnityEngine.Advertisements): supported, ready once initialized; a shown
// video prints a line and reports showResult (Finished unless a test sets another) to its callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static ShowResult showResult = ShowResult.Finished;
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId = null)
        {
            return isInitialized;
        }

        public static void Show(string placementId = "video", ShowOptions options = null)
        {
            Console.WriteLine("ad: Unity video " + placementId);
            options?.resultCallback(showResult);
        }
    }
}
