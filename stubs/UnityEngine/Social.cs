// Engine stand-in: the Social API, which answers through the active platform. With none
// activated, a local platform whose sign-in fails stands in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        /// <summary>
        /// Sign-in always fails here without asking Social.Active, while Unity's LocalUser passes
        /// it to the active platform.
        /// </summary>
        public void Authenticate(Action<bool> callback) { callback(false); }
        public bool authenticated { get { return false; } }
        public string userName { get { return ""; } }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // Only the namespace is used by the game's scripts.
    public class GameCenterPlatform { }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active { get { return active ?? (active = new SocialPlatforms.Local()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class Local : ISocialPlatform
    {
        readonly ILocalUser user = new Impl.LocalUser();
        public ILocalUser localUser { get { return user; } }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
        public void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}
