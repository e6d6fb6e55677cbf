/*
 * Message type ids shared by client and server; both sides must use the same numbers for a handler
 * to receive its message.
 */
namespace Shared.Core
{
    public class GameServerMsgTypes
    {
        /// <summary>
        /// Ids are grouped by hundreds, and all sit above the low range the networking layer
        /// reserves for its own message types.
        /// </summary>
        public const short
            OnCustomServerConnect = 100,
            OnCustomConnected = 101,

            OnCustomSceneReady = 109,

            Authenticate = 200,
            OnAuthenticated = 201,

            Matchmake = 300,
            OnMatchmaked = 301,
            OnWaitMatchmake = 302,

            UpdateServerTags = 303,
            OnServerTagsUpdated = 304,

            OnReconnectSceneReady = 307,

            OnPlayerReadyToLoad = 400,

            OnPlayerLoaded = 500,
            OnAllPlayersLoaded = 501,

            ForceDisconnectFromGame = 600,

            OnSellObjectEvent = 800,

            OnServerEvent = 901,

            OnTimeSynch = 1000;
    }
}
