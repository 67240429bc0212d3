// Google Play Games stand-in: a sign-in service that is not rebuilt. Activate() makes it the active
// social platform; sign-in always fails here, so reports fail and the leaderboard and achievement
// screens are never shown.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class PlayGamesLocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                if (PlayGamesPlatform.DebugLogEnabled) Debug.Log("[Play Games Plugin] sign-in is not available here.");
                // Sign-in always reports failure in this stub, unlike the plugin, which attempts a
                // real sign-in.
                callback(false);
            }
            public bool authenticated { get { return false; } }
            public string userName { get { return ""; } }
        }

        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled;
        readonly ILocalUser user = new PlayGamesLocalUser();

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }
        public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

        public ILocalUser localUser { get { return user; } }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(user.authenticated); }
        public void ReportScore(long score, string board, Action<bool> callback) { callback(user.authenticated); }
        /// <summary>
        /// Both screens do nothing here, where the plugin opens its achievements and leaderboard
        /// screens.
        /// </summary>
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}
