// Stand-in for the Google Play Games plugin: signing in succeeds as this machine's user; scores, achievements and boards are logged and answered as done.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName => Environment.UserName;
            /// <summary>
            /// The id here is built from the machine's account name, whereas Play Games reports the
            /// signed-in player's own id.
            /// </summary>
            public string id => "local:" + Environment.UserName;

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Console.WriteLine("[PlayGames] signed in as " + userName);
                callback(true);
            }
        }

        readonly LocalUser user = new LocalUser();

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void Activate() => Social.Active = Instance;

        public ILocalUser localUser => user;

        public void SignOut() => user.authenticated = false;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[PlayGames] score " + score + " to " + board);
            callback(true);
        }

        public void ReportProgress(string achievement, double progress, Action<bool> callback)
        {
            Console.WriteLine("[PlayGames] achievement " + achievement + " " + progress + "%");
            callback(true);
        }

        public void ShowLeaderboardUI(string board) => Console.WriteLine("[PlayGames] show leaderboard " + board);
    }
}
