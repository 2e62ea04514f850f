// Stand-in for the ad service: no ad is ever ready and Show reports Failed; only a test's own call may set another answer.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool ready;
        static ShowResult result = ShowResult.Failed;

        /// <summary>For tests only: what the next ads answer.</summary>
        public static void SetAnswer(bool isReady, ShowResult showResult) { ready = isReady; result = showResult; }

        public static bool isShowing { get { return false; } }
        public static void Initialize(string gameId) { Console.WriteLine("[ads] initialize"); }
        public static bool IsReady() { return ready; }
        public static bool IsReady(string placementId) { return ready; }
        public static void Show(ShowOptions showOptions) { Show(null, showOptions); }
        public static void Show(string placementId, ShowOptions showOptions) { showOptions?.resultCallback?.Invoke(result); }
    }
}
