/*
 * Drives client matchmaking. StartMatchmake resets party state, tells the match room a search
 * began, and picks one of three searches through the current game type handler. Each search's
 * callback stores the found ServerData and connects through the network controller. Party members
 * joining a known lobby use PartyMembersConnectByLobbyId, which calls PlayFab Matchmake and passes
 * a complete result to ConnectToGameServer. AbortMatchmaking stops searches and reports a timing
 * metric at most once per start. LoadScene saves the lobby id for reconnecting and loads the scene
 * for the match type.
 */
using Assets.Scripts.MatchGameRoom;
using Core.Metrica;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using Shared.UnityHelpers;
using System;
using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;

namespace Core.Matchmaking
{
    public class MatchmakingControllerClient
    {
        /// <summary>
        /// This class only clears the list. It keeps its contents when a restart passes
        /// clearPreviousLobbyId as false.
        /// </summary>
        public List<string> LastLobbyIds = new List<string>();
        public MatchmakingData MatchmakingData;
        public readonly MatchmakingServerSeacher MatchmakingServerSeacher;

        private Action onConnected;
        /// <summary>
        /// Set by StartMatchmake and cleared after a reported abort, so the timing metric is sent
        /// at most once per search.
        /// </summary>
        private float? startMatchmakingTime;

        /// <summary>
        /// Starts with ServerStatus Empty and no ServerData. It subscribes to the network connected
        /// event and to match-type selection in the UI.
        /// </summary>
        public MatchmakingControllerClient()
        {
            MatchmakingServerSeacher = new MatchmakingServerSeacher();
            MatchmakingData = new MatchmakingData { ServerStatus = ServerStatus.Empty };
            Client.UnityNetworkController.OnConnected += OnConnected;
            MatchTypeUISelector.OnSelectNewMatchType += OnSelectNewMatchType;
        }

        /// <summary>
        /// Empty during the client's own search; holds the owner's id when joining the owner's
        /// lobby.
        /// </summary>
        public string PartyOwnerPlayfabId { get; private set; }

        public bool PlayWithBots { get; set; }

        /// <summary>
        /// Follows the UI selection; null means no specific type.
        /// </summary>
        public MatchType? MatchType { get; private set; }

        public enum MatchmakingResult
        {
            Matched,
            Left,
            Disconnected
        }

        /// <summary>
        /// Sets the match type directly, without starting a search.
        /// </summary>
        public void PrepareForTutorial(MatchType matchtype)
        {
            MatchType = matchtype;
        }

        /// <summary>
        /// The info text, party id reset, start time and room notifications happen before the
        /// branch, so each search path starts from the same state.
        /// </summary>
        public void StartMatchmake(MatchType? matchType = null, bool clearPreviousLobbyId = true)
        {
            MatchingUIController.SetInfoText(Localization.Get("lobby_searching_for_server"), true);
            PartyOwnerPlayfabId = string.Empty;
            startMatchmakingTime = Time.time;
            MatchRoomNet.SendMatchMakingStatus(true);
            MatchRoomNet.KickAllExpectedPlayers();

            if (clearPreviousLobbyId) LastLobbyIds.Clear();

            var teamOneMembers = new List<string>();
            var teamTwoMembers = new List<string>();

            // Players whose TeamId is neither 0 nor 1 are not counted in either team.
            foreach (var player in MatchRoomController.Room.Players)
            {
                if (player.TeamId == 0)
                {
                    teamOneMembers.Add(player.PlayFabId);
                }
                if (player.TeamId == 1)
                {
                    teamTwoMembers.Add(player.PlayFabId);
                }
            }

            // && binds tighter than ||. A custom game is searched when bots are enabled, or when
            // in a group with both teams populated. A group with two players on team 0 and none on
            // team 1 goes to the party search; a client not in a group with bots off goes to the
            // plain find.
            if (Client.MatchmakingController.PlayWithBots || MatchRoomController.IsInGroup && teamOneMembers.Count != 0 && teamTwoMembers.Count != 0)
            {
                Debug.LogMatchMaking($"Start find custom game!");
                StartFindCustomGame(matchType);
            }
            else if (MatchRoomController.IsInGroup && teamOneMembers.Count == 0 || MatchRoomController.IsInGroup && teamTwoMembers.Count == 0)
            {
                Debug.LogMatchMaking($"Start find team game!");
                StartFindPartyGame();
            }
            else
            {
                Debug.LogMatchMaking($"Press match button");
                // delayFirst: false asks the handler for an immediate first attempt.
                SharedSingletons.GameTypeHandler.CurrentGame.Find(OnCompleteFindServerFromOneUser, null, delayFirst: false);
            }

            Client.PlayerPrefsHandler.ClearLastGameLobbyId();
        }
        
        /// <summary>
        /// Joins a lobby whose id came from the party owner. The owner's id and team are stored
        /// before the request, so they are in place when the connection follows.
        /// </summary>
        public void PartyMembersConnectByLobbyId(MatchType matchType, string lobbyId, string partyOwnerPlayfabId, Team partyOwnerTeam)
        {
            Debug.LogMatchMaking("Matchmake to known lobby id: " + lobbyId);

            // A null result, a null status or a non-Complete status is only logged. Matchmaking is
            // not aborted in these cases; only the error callback aborts.
            Action<MatchmakeResult> onComplete = (MatchmakeResult matchmakeResult) =>
            {
                if (matchmakeResult == null)
                {
                    Debug.LogErrorMatchMaking("Don't connect to game server. But matchmakeResult == null");
                    return;
                }
                if (matchmakeResult.Status == null)
                {
                    Debug.LogErrorMatchMaking("Don't connect to game server. But matchmakeResult.Status == null");
                    return;
                }

                if (matchmakeResult.Status != MatchmakeStatus.Complete)
                {
                    Debug.LogErrorMatchMaking("Don't connect to game server. But his status: " + matchmakeResult.Status);
                    return;
                }
                Debug.LogMatchMaking("MatchmakeToLobbyId DATA response!");

                // PlayFab may omit the port; it becomes -1 here.
                var serverData = new ServerData
                {
                    Expires = matchmakeResult.Expires,
                    Host = matchmakeResult.ServerHostname,
                    LobbyId = matchmakeResult.LobbyID,
                    PollWaitTimeMs = matchmakeResult.PollWaitTimeMS,
                    Port = matchmakeResult.ServerPort ?? -1,
                    Status = matchmakeResult.Status,
                    Ticket = matchmakeResult.Ticket,
                    MatchType = matchType
                };

                Client.MatchmakingController.ConnectToGameServer(serverData);
            };

            Action<PlayFabError> onError = (PlayFabError error) =>
            {
                Debug.LogErrorMatchMaking($"PartyMembersConnectByLobbyId - Error while try PlayFabClientAPI.Matchmake! LobbyId: {lobbyId} PlayFabError: {error?.GenerateErrorReport()}");
                // fromButton: false leaves the game type handler's party matchmaking running.
                AbortMatchmaking(fromButton: false);
            };

            var matchmakeMembera = new MatchmakeRequest
            {
                LobbyId = lobbyId
            };

            PartyOwnerPlayfabId = partyOwnerPlayfabId;
            Client.UnityNetworkController.PartyOwnerTeam = partyOwnerTeam;
            PlayFabClientAPI.Matchmake(matchmakeMembera, onComplete, onError);
        }

        /// <summary>
        /// Always stops the server searcher. Party matchmaking is stopped only when fromButton is
        /// set. The metric is sent only when both a start time and a result exist; for example,
        /// Left after 12.7 s reports "left" and matchtime 12.
        /// </summary>
        public void AbortMatchmaking(MatchmakingResult? result = null, bool fromButton = true)
        {
            MatchmakingServerSeacher.AbortSearch();
            if (fromButton)
            {
                SharedSingletons.GameTypeHandler.CurrentGame.AbortPartyMatchmaking();
            }

            if (startMatchmakingTime.HasValue && result.HasValue)
            {
                var matchmakingTime = Time.time - startMatchmakingTime.Value;
                // ToString on the nullable gives the enum name, which is lowercased to "matched",
                // "left" or "disconnected".
                Metrica.Metrica.ReportEvent("matchmaking", new
                {
                    result = result.ToString().ToLower(),
                    matchtime = (int)matchmakingTime,
                    matchtype = "common"
                });

                if (result == MatchmakingResult.Matched && result.HasValue)
                {
                    Metrica.Metrica.ReportEventBattleStart();
                }

                startMatchmakingTime = null;
            }
        }

        /// <summary>
        /// Rejects a null or empty lobby id. Unlike the search callbacks below, it also records
        /// LobbyId in MatchmakingData.
        /// </summary>
        public void ConnectToGameServer(ServerData serverData)
        {
            if (string.IsNullOrEmpty(serverData.LobbyId))
            {
                Debug.LogErrorMatchMaking($"Use only valid lobby id!");
                return;
            }

            MatchmakingData.ServerData = serverData;
            MatchmakingData.LobbyId = serverData.LobbyId;
            Client.UnityNetworkController.ConnectToServer(serverData.Host, serverData.Port, serverData.LobbyId);
        }


        /// <summary>
        /// Calls AbortMatchmaking without a result, so no metric is sent, and with fromButton left
        /// true, so party matchmaking stops too. The search then restarts with the last server's
        /// match type and keeps LastLobbyIds. MatchmakingData.ServerData must already be set.
        /// </summary>
        public void TryRestartMatchmake()
        {
            Debug.LogMatchMaking($"ABORT MATCHMAKING BY RESTART. ABORT ALL SEARCHES");
            AbortMatchmaking();

            Debug.LogMatchMaking($"StartMatchmake BY RESTART");
            StartMatchmake(MatchmakingData.ServerData.MatchType, false);
        }

        /// <summary>
        /// The lobby id and the reconnect flag are saved before the match type check, so they
        /// persist even when loading is refused. MatchmakingData.ServerData must be set.
        /// </summary>
        public void LoadScene(Action<string> sceneLoaded = null)
        {
            PlayFabUserInfoCtrl.SetLastRoom(MatchmakingData.ServerData.LobbyId);
            Client.PlayerPrefsHandler.SaveLastGameLobbyId(MatchmakingData.ServerData.LobbyId);
            PlayerPrefs.SetInt("NeedToRecconect", 1);

            if (!MatchmakingData.ServerData.MatchType.HasValue)
            {
                Debug.LogErrorMatchMaking("It's a critical bug. Matchtype can't be null!");
                return;
            }

            Client.StatusManager.SetStatus(ClientStatusType.StateGameStartLoading);
            Client.ScenesManager.BackroundLoading = true;
            Client.ScenesManager.LoadSharedScene(MatchmakingData.ServerData.MatchType.Value, sceneLoaded, false);
            onConnected = null;
        }
        
        /// <summary>
        /// Passes the network connected event on to onConnected, if an action is set.
        /// </summary>
        private void OnConnected()
        {
            onConnected?.Invoke();
        }

        private void StartFindCustomGame(MatchType? matchType = null)
        {
            Client.PlayerPrefsHandler.ClearLastGameLobbyId();
            SharedSingletons.GameTypeHandler.CurrentGame.FindCustomGame(OnCompleteFindGameServerToCustomGame, matchType: matchType);
        }

        private void StartFindPartyGame(MatchType? matchType = null)
        {
            Client.PlayerPrefsHandler.ClearLastGameLobbyId();
            SharedSingletons.GameTypeHandler.CurrentGame.FindPartyGame(OnCompleteFindServerFromParty, matchType: matchType);
        }

        /// <summary>
        /// All three search callbacks store ServerData and connect. They do not validate the lobby
        /// id or update MatchmakingData.LobbyId.
        /// </summary>
        private void OnCompleteFindServerFromOneUser(ServerData serverData)
        {
            Debug.LogMatchMaking($"On complete find server!!! from one user. MatchType: " + serverData.MatchType);
            MatchmakingData.ServerData = serverData;
            Client.UnityNetworkController.ConnectToServer(serverData.Host, serverData.Port, serverData.LobbyId);
        }

        private void OnCompleteFindServerFromParty(ServerData serverData)
        {
            Debug.LogMatchMaking($"On complete find server!!! from party. MatchType: " + serverData.MatchType);
            MatchmakingData.ServerData = serverData;
            Client.UnityNetworkController.ConnectToServer(serverData.Host, serverData.Port, serverData.LobbyId);
        }

        private void OnCompleteFindGameServerToCustomGame(ServerData serverData)
        {
            Debug.LogMatchMaking($"On complete find server!!! from custom game. MatchType: " + serverData.MatchType);
            MatchmakingData.ServerData = serverData;
            Client.UnityNetworkController.ConnectToServer(serverData.Host, serverData.Port, serverData.LobbyId);
        }

        private void OnSelectNewMatchType(MatchType? newMatchType)
        {
            MatchType = newMatchType;
        }
    }
}
