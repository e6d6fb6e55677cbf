/*
 * Static hub for client-wide services. The static constructor runs once, on first use of any
 * member: it caps the frame rate at 30 and builds the status manager, prefs handler, game session
 * container and the other owned services. Session, matchmaking and scene controllers are assigned
 * from outside. Setting UnityNetworkController also builds a new matchmaking controller, so any
 * matchmaking controller assigned before it is replaced.
 */
using ClientMigration.PunishSystem;
using Core.Factories;
using Core.Matchmaking;
using Core.RegionSelector;
using Core.ScenesLoading;
using Core.Shared.GameLogic.Data;
using Core.Shared.GameLogic.GameModes.UsersData;
using PlayFabHelpers;
using Shared.UnityHelpers;

namespace Core
{
    public static class Client
    {
        static Client()
        {
            UnityEngine.Application.targetFrameRate = 30;
            StatusManager = new StatusManager<ClientStatusType>(ClientStatusType.StateUndefined);
            PlayerPrefsHandler = new PlayerPrefsHandler();
            Game = new GameSessionContainer();
            PlayFabUpgradesRefresher = new PlayFabUpgradesRefresher();
            MatchingPunishManager = new MatchingPunishManager();
            CachedGamesHandler = new CachedGamesHandler();
            RegionInfoController = new RegionInfoController();
        }

        public static PlayFabSessionController PlayFabSessionController { get; set; }
        
        
        private static UnityNetworkControllerClient unityNetworkController;
        public static UnityNetworkControllerClient UnityNetworkController
        {
            get => unityNetworkController;
            set
            {
                // Every assignment, even of null or of the same value, replaces
                // MatchmakingController with a new instance.
                unityNetworkController = value;
                CreateAfterNetController();
            }
        }
        
        /// <summary>
        /// Resolved through the game's mode data on every read, so it follows whatever mode data is
        /// current at that moment.
        /// </summary>
        public static UsersDataContainer UsersDataContainer => Game.Data.ModeData.UserDataNetworkHandler.UsersDataContainer;
        
        public static MatchmakingControllerClient MatchmakingController { get; set; }
        public static ScenesManagerClient ScenesManager { get; set; }

        public static StatusManager<ClientStatusType> StatusManager { get; }
        public static PlayerPrefsHandler PlayerPrefsHandler { get; }
        public static GameSessionContainer Game { get; }
        public static PlayFabUpgradesRefresher PlayFabUpgradesRefresher { get; set; }
        public static MatchingPunishManager MatchingPunishManager { get; private set; }
        public static CachedGamesHandler CachedGamesHandler { get; private set; }
        public static RegionInfoController RegionInfoController { get; private set; }

        private static void CreateAfterNetController()
        {
            MatchmakingController = new MatchmakingControllerClient();
        }
    }
}
