// Stand-in for EasyMobile's GameServices (sign-in, leaderboards and saved games; Game Center / Google
// Play Games). Plain: Init() signs in at once; reported scores are kept per leaderboard (the best one, as a
// leaderboard keeps it) and ShowLeaderboardUI() prints them to standard output; saved games are files in
// the folder SavedGames of Application.persistentDataPath (beside the prefs), callbacks are called at once.
using System;
using System.Collections.Generic;
using System.IO;

namespace EasyMobile
{
    /// <summary>A saved game: its name and when it was last written.</summary>
    public class SavedGame
    {
        public SavedGame(string name, DateTime modificationDate)
        {
            Name = name;
            ModificationDate = modificationDate;
        }

        public string Name { get; private set; }
        public DateTime ModificationDate { get; private set; }
    }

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

        public static class SavedGames
        {
            private static string PathOf(string name)
            {
                string folder = Path.Combine(UnityEngine.Application.persistentDataPath, "SavedGames");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, name);
            }

            /// <summary>Opens that saved game (a new, empty one when there is none yet).</summary>
            public static void OpenWithAutomaticConflictResolution(string name, Action<SavedGame, string> callback)
            {
                string file = PathOf(name);
                callback(new SavedGame(name, File.Exists(file) ? File.GetLastWriteTime(file) : DateTime.Now), null);
            }

            /// <summary>The saved game's data (empty when it was never written).</summary>
            public static void ReadSavedGameData(SavedGame savedGame, Action<SavedGame, byte[], string> callback)
            {
                string file = PathOf(savedGame.Name);
                callback(savedGame, File.Exists(file) ? File.ReadAllBytes(file) : new byte[0], null);
            }

            public static void WriteSavedGameData(SavedGame savedGame, byte[] data, Action<SavedGame, string> callback)
            {
                File.WriteAllBytes(PathOf(savedGame.Name), data);
                callback(new SavedGame(savedGame.Name, DateTime.Now), null);
            }
        }
    }
}
