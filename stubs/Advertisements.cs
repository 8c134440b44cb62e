// Stand-in for the Unity Ads service (UnityEngine.Advertisements): only the members that the project calls.
// Nothing is shown: a show is logged and reports its result at once. Not ready before Initialize with a game id.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static Advertisement() => Engine.unloaded += () => isInitialized = false;

        /// <summary>The project's Unity Ads game id, as its settings give it.</summary>
        public static string gameId { get; set; }
        public static bool isInitialized { get; private set; }
        /// <summary>What the next show reports; a caller may set it to run a skipped or failed ad.</summary>
        public static ShowResult nextResult = ShowResult.Finished;

        public static void Initialize(string gameId) => isInitialized = !string.IsNullOrEmpty(gameId);
        public static bool IsReady() => isInitialized;
        public static bool IsReady(string placementId) => isInitialized;
        public static void Show() => Show("video", new ShowOptions());

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = nextResult;
            nextResult = ShowResult.Finished;
            Debug.Log("Unity Ads: " + placementId + " shown, " + result);
            showOptions.resultCallback?.Invoke(result);
        }
    }
}
