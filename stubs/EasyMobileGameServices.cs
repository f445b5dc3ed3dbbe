// Stand-in for EasyMobile's GameServices (sign-in and leaderboards; Game Center / Google Play Games).
// Plain: Init() signs in at once; reported scores are kept per leaderboard (the best one, as a
// leaderboard keeps it) and ShowLeaderboardUI() prints them to standard output.
using System;
using System.Collections.Generic;

namespace EasyMobile
{
    public static class GameServices
    {
        private static bool initialized;
        private static readonly SortedDictionary<string, long> scores = new SortedDictionary<string, long>(StringComparer.Ordinal);

        public static event Action UserLoginSucceeded;

        public static void Init()
        {
            if (initialized)
                return;
            initialized = true;
            Action handler = UserLoginSucceeded;
            if (handler != null)
                handler();
        }

        public static bool IsInitialized()
        {
            return initialized;
        }

        public static void ReportScore(long score, string leaderboardName)
        {
            if (!initialized || leaderboardName == null)
                return;
            long kept;
            if (!scores.TryGetValue(leaderboardName, out kept) || score > kept)
                scores[leaderboardName] = score;
        }

        public static void ShowLeaderboardUI()
        {
            if (!initialized)
            {
                Console.WriteLine("Leaderboards: not signed in");
                return;
            }
            Console.WriteLine("Leaderboards:");
            foreach (KeyValuePair<string, long> entry in scores)
                Console.WriteLine("  " + entry.Key + ": " + entry.Value);
        }
    }
}
