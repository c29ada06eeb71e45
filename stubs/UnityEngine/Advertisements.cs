// A stand-in for the Unity Ads and Unity Analytics services: there is no ad network or analytics
// server here, so what they would show or send is written to the log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static string gameId;

        /// True once initialized with a game id.
        public static bool isInitialized
        {
            get { return !string.IsNullOrEmpty(gameId); }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            Advertisement.gameId = gameId;
            Debug.Log("Advertisement: initialized with game id \"" + gameId + "\"" + (testMode ? " (test mode)" : ""));
        }

        /// Reports Finished when initialized, Failed when not.
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("Advertisement: show \"" + placementId + "\": " + result);
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }

        public static class Banner
        {
            public static void Show(string placementId)
            {
                Debug.Log("Advertisement: banner \"" + placementId + "\"" + (isInitialized ? "" : " not shown: not initialized"));
            }
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
