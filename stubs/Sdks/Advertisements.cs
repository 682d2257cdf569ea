// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: no ad is ready and Show fails, unless a
// test's own call, Advertisement.SetReady(true), says an ad is ready; then Show reports it watched to the end.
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
        private static bool ready;

        public static bool IsReady(string placementId)
        {
            return ready;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = ready ? ShowResult.Finished : ShowResult.Failed;
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(result);
            }
        }

        /// <summary>For tests only.</summary>
        public static void SetReady(bool isReady)
        {
            ready = isReady;
        }
    }
}
