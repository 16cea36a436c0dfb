// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms) and the
// Google Play Games platform (GooglePlayGames.PlayGamesPlatform). No games service is reached:
// a local player signs in, and reported progress, step increments and scores are kept in memory
// for the whole run. The leaderboard and achievements "UI" print what is held.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }

    public interface ILeaderboard
    {
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The platform active before any games service is activated: nobody can sign in.</summary>
    internal class OfflinePlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser
        {
            get { return this; }
        }

        public bool authenticated
        {
            get { return false; }
        }

        public string userName
        {
            get { return string.Empty; }
        }

        public void Authenticate(Action<bool> callback)
        {
            Console.WriteLine("[social] no games service active: sign-in failed");
            callback?.Invoke(false);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(new IAchievement[0]);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[social] no games service active");
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("[social] no games service active");
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new OfflinePlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}

namespace GooglePlayGames
{
    /// <summary>An achievement as held: reported progress (percent) and summed step increments.</summary>
    public class PlayGamesAchievement : IAchievement
    {
        public string id { get; }
        public double percentCompleted { get; }
        public int currentSteps { get; }

        public bool completed
        {
            get { return percentCompleted >= 100; }
        }

        internal PlayGamesAchievement(string id, double percentCompleted, int currentSteps)
        {
            this.id = id;
            this.percentCompleted = percentCompleted;
            this.currentSteps = currentSteps;
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        private readonly LocalPlayer player = new LocalPlayer();
        private readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        private readonly Dictionary<string, int> steps = new Dictionary<string, int>();
        private readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        private PlayGamesPlatform()
        {
        }

        /// <summary>Makes the (single, run-long) platform Social.Active.</summary>
        public static void Activate()
        {
            // Unlike the plugin, whose Activate returns the PlayGamesPlatform instance, Activate
            // here returns nothing, and the one instance keeps its sign-in and held data for the
            // whole run.
            UnityEngine.Social.Active = instance;
        }

        public ILocalUser localUser
        {
            get { return player; }
        }

        /// <summary>Keeps the highest progress reported for the achievement.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!player.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            double held;
            this.progress.TryGetValue(achievementID, out held);
            // Progress and steps are held apart here: increments never raise percentCompleted, so
            // an achievement counts as completed only through ReportProgress with 100 or more,
            // whereas the plugin unlocks an incremental achievement once its steps reach the
            // total.
            this.progress[achievementID] = Math.Max(held, progress);
            steps.TryAdd(achievementID, 0);
            Console.WriteLine("[social] achievement " + achievementID + " progress " + progress);
            callback?.Invoke(true);
        }

        /// <summary>Adds the steps to the achievement's held total.</summary>
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (!player.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            int held;
            this.steps.TryGetValue(achievementID, out held);
            this.steps[achievementID] = held + steps;
            progress.TryAdd(achievementID, 0);
            Console.WriteLine("[social] achievement " + achievementID + " incremented by " + steps + " to " + (held + steps));
            callback?.Invoke(true);
        }

        /// <summary>Keeps every score reported to the board, in order.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!player.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            if (!scores.ContainsKey(board))
            {
                scores[board] = new List<long>();
            }
            scores[board].Add(score);
            Console.WriteLine("[social] score " + score + " reported to " + board);
            callback?.Invoke(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            // Only achievements already reported or incremented in this run are given, where the
            // plugin loads the game's achievements from the service.
            IAchievement[] held = progress.Keys
                .Select(id => (IAchievement)new PlayGamesAchievement(id, progress[id], steps[id]))
                .ToArray();
            callback?.Invoke(held);
        }

        public void ShowAchievementsUI()
        {
            if (!player.authenticated)
            {
                Console.WriteLine("[social] achievements UI: not signed in");
                return;
            }
            Console.WriteLine("[social] achievements UI: " + progress.Count + " achievements");
            foreach (string id in progress.Keys)
            {
                Console.WriteLine("[social] achievement " + id + ": " + progress[id] + "% " + steps[id] + " steps");
            }
        }

        public void ShowLeaderboardUI()
        {
            if (!player.authenticated)
            {
                Console.WriteLine("[social] leaderboard UI: not signed in");
                return;
            }
            Console.WriteLine("[social] leaderboard UI: " + scores.Count + " leaderboards");
            foreach (string board in scores.Keys)
            {
                Console.WriteLine("[social] leaderboard " + board + ": " + string.Join(", ", scores[board]));
            }
        }

        private class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get; private set; } = string.Empty;

            /// <summary>
            /// Sign-in succeeds at once with a fixed name and no account prompt, unlike the plugin,
            /// which signs the player in through the Google Play Games service and can fail.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                userName = "LocalPlayer";
                Console.WriteLine("[social] signed in as " + userName);
                callback?.Invoke(true);
            }
        }
    }
}
