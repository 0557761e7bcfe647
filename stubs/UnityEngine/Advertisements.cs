// Stand-in for Unity Ads, an ad service: every ad is ready and plays to the end, unless a test
// makes the next one unavailable or gives it another result.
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
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Set only by a test: the next IsReady answers false.</summary>
        public static bool nextAdUnavailable;

        /// <summary>Set only by a test: the next ad ends with this result instead of Finished.</summary>
        public static ShowResult? nextResult;

        public static bool IsReady() => IsReady("video");

        public static bool IsReady(string placementId)
        {
            bool ready = !nextAdUnavailable;
            nextAdUnavailable = false;
            return ready;
        }

        public static void Show()
        {
            Show("video", null);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = nextResult ?? ShowResult.Finished;
            nextResult = null;
            Console.WriteLine("Unity Ads " + placementId + ": " + result);
            options?.resultCallback?.Invoke(result);
        }
    }
}
