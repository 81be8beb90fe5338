// Stands in for Unity: Social, a sign-in service whose answers and reports a test can set and read, and the SocialPlatforms types it names.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        // What Authenticate answers through its callback.
        public static bool authenticateAnswer = true;
        public static List<KeyValuePair<string, double>> reportedProgress = new List<KeyValuePair<string, double>>();
        // Board id and score of each ReportScore.
        public static List<KeyValuePair<string, long>> reportedScores = new List<KeyValuePair<string, long>>();
        // ShowAchievementsUI and ShowLeaderboardUI calls.
        public static int uiCalls;
        static LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        // Each report is kept; its callback answers whether the user is signed in.
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reportedProgress.Add(new KeyValuePair<string, double>(achievementID, progress));
            if (callback != null) callback(user.authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reportedScores.Add(new KeyValuePair<string, long>(board, score));
            if (callback != null) callback(user.authenticated);
        }

        public static void ShowAchievementsUI() { uiCalls++; }

        public static void ShowLeaderboardUI() { uiCalls++; }

        internal static void ResetState()
        {
            authenticateAnswer = true;
            reportedProgress.Clear();
            reportedScores.Clear();
            uiCalls = 0;
            user = new LocalUser();
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = authenticateAnswer;
                if (callback != null) callback(authenticated);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // Empty: src only names this namespace in a using directive.
    public class GameCenterPlatform
    {
    }
}
