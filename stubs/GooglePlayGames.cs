// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi): a plain
// sign-in and leaderboard stand-in. Activate makes it Social.Active; Authenticate answers success
// unless a test sets SignInSucceeds to false; ReportScore keeps the scores it was given.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        PlayGamesLocalUser user = new PlayGamesLocalUser();

        /// <summary>Each report as (leaderboard, score).</summary>
        public List<(string board, long score)> ReportedScores { get; } = new List<(string, long)>();
        public string ShownLeaderboard { get; private set; }

        public ILocalUser localUser => user;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            ReportedScores.Add((board, score));
            callback(user.authenticated);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            ShownLeaderboard = leaderboardId;
            Debug.Log("[PlayGames] leaderboard " + leaderboardId);
        }

        public void SignOut() { user.authenticated = false; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public static bool SignInSucceeds { get; set; } = true;

        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = SignInSucceeds;
            callback(authenticated);
        }
    }
}
