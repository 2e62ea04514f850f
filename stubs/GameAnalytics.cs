// Stand-in for the GameAnalytics SDK: progression events are printed and kept in a list instead of being sent.
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Complete, Fail }

    public static class GameAnalytics
    {
        public static readonly List<string> events = new List<string>();

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01) { add(status + ":" + progression01); }
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02) { add(status + ":" + progression01 + ":" + progression02); }
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score) { add(status + ":" + progression01 + ":" + progression02 + " score " + score); }

        static void add(string progressionEvent)
        {
            events.Add(progressionEvent);
            Console.WriteLine("[analytics] " + progressionEvent);
        }
    }
}
