/*
 * Game-type strategy for servers reached through the matchmaking service. Each search call builds
 * a request through the matchmaking searcher, flagged as party or non-party, and hands it back to
 * the same searcher. When the server reports a match, the match type is parsed from the message
 * into the shared matchmaking server data, the game scene is loaded, and the player status
 * advances once loading finishes. Authentication sends the PlayFab id and session ticket together
 * with the ticket stored in that server data.
 */
using System;
using Assets.Scripts.MatchGameRoom;
using Core.Configs;
using Core.LoadTestBots;
using Core.Matchmaking;
using Core.Shared.GameLogic;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using Shared.Core;
using Shared.UnityHelpers;
using UnityEngine.Networking;

namespace Core.GameType
{
    public class MatchMakedGameType : IGameType
    {
        public void TryConnectToServer()
        {
        }

        public void Find(Action<ServerData> completeFindGameServerAction, MatchType? matchType = null, bool delayFirst = true, float startFindDelay = 0f)
        {
            // The false flag marks a non-party request, in contrast to FindPartyGame.
            RequestData requestData = Client.MatchmakingController.MatchmakingServerSeacher.GenerateRequest(false, completeFindGameServerAction);
            Client.MatchmakingController.MatchmakingServerSeacher.Find(requestData, matchType, delayFirst, startFindDelay);
        }

        public void FindCustomGame(Action<ServerData> completeFindGameServerAction, float delayNullFindServerResult = 0, MatchType? matchType = null)
        {
            RequestData requestData = Client.MatchmakingController.MatchmakingServerSeacher.GenerateRequest(false, completeFindGameServerAction);
            Client.MatchmakingController.MatchmakingServerSeacher.FindCustomGame(requestData, delayNullFindServerResult, matchType);
        }

        public void FindPartyGame(Action<ServerData> completeFindGameServerAction, bool delayFirst = true, float startFindDelay = 0f, MatchType? matchType = null)
        {
            RequestData requestData = Client.MatchmakingController.MatchmakingServerSeacher.GenerateRequest(true, completeFindGameServerAction);
            // The searcher's party method takes the start delay before the delay-first flag, the
            // reverse of the order used by Find.
            Client.MatchmakingController.MatchmakingServerSeacher.FindPartyGame(requestData, startFindDelay, delayFirst, matchType);
        }

        public string GetConnectedPlayerPlayFabId()
        {
            return PlayFabCtrl.PlayFabId;
        }

        public void SendAuthenticateConnection()
        {
            AuthTicketMessage authTicketMessage = new AuthTicketMessage()
            {
                PlayFabId = PlayFabCtrl.PlayFabId,
                AuthTicket = PlayFabCtrl.SessionTicket,
                MatchMakedTicket = Client.MatchmakingController.MatchmakingData.ServerData.Ticket
            };

            Client.UnityNetworkController.SendMessageToServer(GameServerMsgTypes.Authenticate, authTicketMessage);
            Debug.LogNetworkMessage("Send Authenticate");
        }

        public void OnMatchmaked(NetworkMessage networkMessage)
        {
            Debug.LogMatchMaking("OnMatchmaked");
            // Parsing can yield null. The overload below handles that case by disconnecting.
            var matchmakingMessage = networkMessage.SafeParseNetworkMessage<MatchmakingMessage>();
            OnMatchmaked(matchmakingMessage);
        }

        public void OnMatchmaked(MatchmakingMessage matchmakingMessage)
        {
            if (matchmakingMessage == null)
            {
                Debug.LogErrorMatchMaking($" MESSAGE OnMatchmaked NULL");
                Client.UnityNetworkController.DisconnectFromServer(true);
                return;
            }

            // Enum.Parse needs the exact member name and throws on any string that is not a
            // MatchType name. For example, "Any" parses, while an unknown name raises an exception
            // before the scene load.
            Client.MatchmakingController.MatchmakingData.ServerData.MatchType = (MatchType) Enum.Parse(typeof(MatchType), matchmakingMessage.MatchType);
            LoadTestBotsHandler.WriteStatus(LoadTestBots.LoadTestClientStatus.BeginLoadGame);
            // SceneLoaded runs as the load callback once the scene has finished loading.
            Client.MatchmakingController.LoadScene(SceneLoaded);
        }

        private void SceneLoaded(string sceneName)
        {
            // The check is skipped when the client is already in game, so a repeated load, such as
            // one reached through OnReconnectSceneReady, does not move the status back to
            // player-loaded.
            if (!Client.StatusManager.IsInGameState())
            {
                LoadTestBotsHandler.WriteStatus(LoadTestBots.LoadTestClientStatus.InGame);
                Client.StatusManager.SetStatus(ClientStatusType.StatePlayerLoaded);
            }
        }

        public string GetGameUserPlayFabId()
        {
            return PlayFabCtrl.PlayFabId;
        }

        public void OnReconnectSceneReady(NetworkMessage networkMessage)
        {
            // Any running search is aborted first. The message is then handled like a fresh match,
            // and OnMatchmaked parses and stores the match type a second time.
            Client.MatchmakingController.AbortMatchmaking(fromButton: true);
            MatchmakingMessage message = networkMessage.SafeParseNetworkMessage<MatchmakingMessage>();
            if (message == null)
            {
                Debug.LogErrorMatchMaking($"{networkMessage.GetType()} MESSAGE RECONNECT {networkMessage}");
                Client.UnityNetworkController.DisconnectFromServer(true);
                return;
            }

            Client.MatchmakingController.MatchmakingData.ServerData.MatchType = (MatchType)Enum.Parse(typeof(MatchType), message.MatchType);
            OnMatchmaked(message);
        }

        public MatchType GetCurrentGameMatchType()
        {
            // Every link in the chain may be null. A null link or an unset match type both log and
            // yield MatchType.Any.
            MatchType? currentMatchType = Client.MatchmakingController?.MatchmakingData?.ServerData?.MatchType;
            if (currentMatchType == null)
            {
                Debug.LogError("Match type is null! Return NaN");
                return MatchType.Any;
            }

            return Client.MatchmakingController.MatchmakingData.ServerData.MatchType.Value;
        }

        public bool IsNeedInstantiateGameResources()
        {
            // Reports that for matchmade games this client does not instantiate game resources
            // itself, unlike the local game type.
            return false;
        }

        public void AbortPartyMatchmaking()
        {
            // Sends a not-matchmaking status through the match room network.
            MatchRoomNet.SendMatchMakingStatus(false);
        }
    }
}
