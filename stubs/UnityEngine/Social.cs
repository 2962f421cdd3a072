// Stand-in for the Unity engine: Social API and the sign-in stand-in platform (Local, GameCenterPlatform).
// Local: Authenticate signs in and answers true; reports answer true only when signed in and are all kept
// in Local.Reports ("progress ID 100" / "score 123 BOARD"). Callbacks run at once, guarded.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public class Local : ISocialPlatform
    {
        static bool signedIn;
        /// <summary>Every report made, signed in or not.</summary>
        public static List<string> Reports = new List<string>();
        public static bool SignedIn => signedIn;
        public static void SignOut() { signedIn = false; Debug.Log("Social: signed out"); }
        internal static void ResetState() { signedIn = false; Reports = new List<string>(); }

        class User : ILocalUser
        {
            public bool authenticated => signedIn;
            public void Authenticate(Action<bool> callback)
            {
                signedIn = true;
                Debug.Log("Social: authenticated");
                if (callback != null) Engine.Guard(() => callback(true));
            }
        }
        readonly User user = new User();
        public ILocalUser localUser => user;

        public virtual void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Reports.Add("progress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
            Debug.Log("Social: ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture) + (signedIn ? "" : " (not signed in)"));
            bool ok = signedIn;
            if (callback != null) Engine.Guard(() => callback(ok));
        }
        public virtual void ReportScore(long score, string board, Action<bool> callback)
        {
            Reports.Add("score " + score + " " + board);
            Debug.Log("Social: ReportScore " + score + " " + board + (signedIn ? "" : " (not signed in)"));
            bool ok = signedIn;
            if (callback != null) Engine.Guard(() => callback(ok));
        }
        public virtual void ShowAchievementsUI() => Debug.Log("Social: ShowAchievementsUI");
        public virtual void ShowLeaderboardUI() => Debug.Log("Social: ShowLeaderboardUI");
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform : Local
    {
        /// <summary>
        /// Only logs, whereas Unity's call sets whether Game Center shows its own banner on
        /// completion.
        /// </summary>
        public static void ShowDefaultAchievementCompletionBanner(bool value) => Debug.Log("GameCenter: ShowDefaultAchievementCompletionBanner " + value);
        /// <summary>
        /// Nothing is reset here, and Reports is untouched; the callback just gets the sign-in
        /// state.
        /// </summary>
        public static void ResetAllAchievements(Action<bool> callback)
        {
            bool ok = SignedIn;
            Debug.Log("GameCenter: ResetAllAchievements " + ok);
            if (callback != null) Engine.Guard(() => callback(ok));
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
