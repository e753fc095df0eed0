// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is shown; a show logs a line and reports
// Advertisement.testShowResult (Finished unless a test sets another) to the caller's callback.
using System;

namespace UnityEngine.Advertisements
{
    /// <summary>How a shown ad ended.</summary>
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    /// <summary>Options of one show: the callback that gets the result.</summary>
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>The Unity Ads entry point.</summary>
    public static class Advertisement
    {
        /// <summary>The result every show reports once the service is initialized (a test may change it).</summary>
        public static ShowResult testShowResult = ShowResult.Finished;

        /// <summary>Ads are supported on every platform the stand-in runs on.</summary>
        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        /// <summary>An ad is ready as soon as the service is initialized.</summary>
        public static bool IsReady()
        {
            return isInitialized;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        /// <summary>Shows an ad of the default placement, without callback.</summary>
        public static void Show()
        {
            Show(null, null);
        }

        /// <summary>"Shows" an ad: logs it and reports the result (Failed before Initialize) to the callback.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = isInitialized ? testShowResult : ShowResult.Failed;
            Debug.Log("Unity Ads: shown " + (placementId ?? "default placement") + ", result " + result);
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
        }
    }
}
