// Stand-in for the GameAnalytics SDK: progression events are printed instead of being sent.
using System;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Progression events are printed, not sent to the GameAnalytics servers as in the SDK.
    /// </summary>
    public enum GAProgressionStatus { Complete, Fail }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01) { add(status + ":" + progression01); }
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02) { add(status + ":" + progression01 + ":" + progression02); }
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score) { add(status + ":" + progression01 + ":" + progression02 + " score " + score); }

        static void add(string progressionEvent) { Console.WriteLine("[analytics] " + progressionEvent); }
    }
}
