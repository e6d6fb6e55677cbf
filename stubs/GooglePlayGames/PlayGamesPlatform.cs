// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): no Play Games service here, so the user is never signed in.
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    /// <summary>
    /// The Play Games platform. Sign-in goes through Social.localUser, which never signs in here,
    /// so no server auth code is given.
    /// </summary>
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            Configuration = configuration;
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration)); }
        }

        public PlayGamesClientConfiguration Configuration { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            if (DebugLogEnabled)
                Debug.Log("PlayGamesPlatform: activated (no Play Games service in this build)");
            return Instance;
        }

        public void SignOut()
        {
        }

        /// <summary>
        /// Null, as for a user who has not signed in.
        /// </summary>
        public string GetServerAuthCode()
        {
            return null;
        }
    }

    /// <summary>
    /// Source of the Play Games id and auth tokens.
    /// </summary>
    public interface TokenClient
    {
    }
}
