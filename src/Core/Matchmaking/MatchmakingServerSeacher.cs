/*
 * Drives the client's search for a PlayFab game server. A caller takes a RequestData from
 * GenerateRequest, then passes it to Find, FindPartyGame or FindCustomGame; GenerateRequest must
 * come first because every step compares the request id with currentRequest. FindGames queries
 * PlayFab by tags or reuses the shared CachedGamesHandler list while it is fresh, and
 * ResponseFindGames filters the games. Each empty result moves the search to the next
 * ServerStatus, waiting StartFindDelay when it wraps to the first. SendServerDataRequest
 * matchmakes the chosen lobby and hands a ServerData to the request's callback, or restarts Find.
 * A newer request or AbortSearch makes older loops stop at their next id check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Matchmaking;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Matchmaking {
    public class MatchmakingServerSeacher
    {
        /// <summary>
        /// Rebuilt at the start of every search. FindCustomGame builds it for the given match type,
        /// while Find and FindPartyGame build it with no argument.
        /// </summary>
        private MatchmakingGamesFilter matchmakingGamesFilter;
        
        /// <summary>
        /// Seconds to wait before a delayed first query and before each wrap back to the first
        /// status. Only the StartFindDelay setter changes it, and that setter ignores values of
        /// zero or less, so it stays 2 until a positive delay is passed.
        /// </summary>
        private float startFindDelay = 2f;
        
        /// <summary>
        /// Starts at -1 so the first GenerateRequest, which pre-increments it, yields id 0.
        /// </summary>
        private int lastRequestId = -1;
        
        /// <summary>
        /// Status being searched now. ResponseFindGames filters by it, and DelayedStartFindGames
        /// and PlayfabError restart with it.
        /// </summary>
        private ServerStatus currentFindType;
        /// <summary>
        /// Status to try after the current one yields nothing. DelayedLastFindGames reads it when
        /// its wait ends.
        /// </summary>
        private ServerStatus nextFindType;

        /// <summary>
        /// Match type of the running search, kept so delayed restarts and Matchmake retries pass it
        /// on.
        /// </summary>
        private MatchType? findedMatchType;

        /// <summary>
        /// Only the request held here may continue; IsValidIdRequest compares ids against it.
        /// </summary>
        private RequestData currentRequest;
        private ServerData currentServer;

        public MatchmakingServerSeacher()
        {
            currentFindType = ServerStatus.Started;
            matchmakingGamesFilter = MatchmakingGamesFilter.CreateGamesFilter();
        }

        /// <summary>
        /// The getter logs when the delay is zero or less, because callers use it as a wait between
        /// retries. The setter keeps the old value for non-positive input. Example: Find(req) with
        /// the default newStartFindDelay of 0 leaves the delay at 2, so the first query waits 2
        /// seconds.
        /// </summary>
        private float StartFindDelay
        {
            get
            {
                if (startFindDelay <= 0f)
                {
                    Debug.LogErrorMatchMaking("Start find delay equal or less than 0. There may be infinite loop on this condition");
                }
                
                return startFindDelay;
            }
            set
            {
                if (value > 0f)
                {
                    startFindDelay = value;
                }
            }
        }

        /// <summary>
        /// Replaces currentRequest, so every search running under an older id stops at its next
        /// IsValidIdRequest check. Example: three calls give ids 0, 1 and 2.
        /// </summary>
        public RequestData GenerateRequest(bool inParty, Action<ServerData> completeFindGameServerAction)
        {
            currentRequest = new RequestData(++lastRequestId, inParty, completeFindGameServerAction);
            
            return currentRequest;
        }

        /// <summary>
        /// Looks only for Empty servers of this server version and region. It asks PlayFab directly
        /// without the cache and matchmakes the first game returned. With no games it calls itself
        /// again after delayNullFindServerResult seconds, until one appears or the request is
        /// replaced.
        /// </summary>
        public void FindCustomGame(RequestData requestData, float delayNullFindServerResult = 0, MatchType? matchType = null)
        {
            if (!IsValidIdRequest(requestData))
            {
                return;
            }
            
            // Recorded so that a PlayFab error, restarting through PlayfabError, runs FindGames
            // with the Empty status.
            currentFindType = ServerStatus.Empty;
            matchmakingGamesFilter = MatchmakingGamesFilter.CreateGamesFilter(matchType);
            findedMatchType = matchType;
            
            Dictionary<string, string> tags = new Dictionary<string, string>()
            {
                {"ServerStatus", ServerStatus.Empty.ToString()},
                {"ServerVersion", Client.PlayFabSessionController.PlayFabConnectionData.ServerVersion},
                {"GameServersRegion", Client.RegionInfoController.CurrentRegion.ToString()},
            };

            void GetCurrentGamesResult(CurrentGamesResult result)
            {
                if (result.Games == null || result.Games.Count == 0)
                {
                    void RestartFindGames()
                    {
                        FindCustomGame(requestData, delayNullFindServerResult, matchType);
                    }
                    
                    SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(RestartFindGames, delayNullFindServerResult);
                    
                    return;
                }
					// Takes the first listed game without the group, rank or visited-lobby filters
					// that ResponseFindGames applies.
					var targetServer = result.Games[0];
                SendServerDataRequest(targetServer, requestData);
            }

            // The retry goes through FindGames with currentFindType rather than through this
            // method, so it uses that method's tags and cache.
            void OnError(PlayFabError error)
            {
                Debug.LogErrorMatchMaking($"Playfab error! Message {error.ErrorMessage}");
                PlayfabError(requestData);
            }

            CurrentGamesRequest currentGamesRequest = PlayFabRequestHelper.GetCurrentGameRequest(tags);
            PlayFabClientAPI.GetCurrentGames(currentGamesRequest, GetCurrentGamesResult, OnError);
        }
        
        /// <summary>
        /// Same flow as Find, but it starts at the Matchmaked status and checks the request id
        /// before changing any state. With delayFirst false the first query runs at once; otherwise
        /// it waits StartFindDelay seconds.
        /// </summary>
        public void FindPartyGame(RequestData requestData, float newStartFindDelay = 0, bool delayFirst = true, MatchType? matchType = null)
        {
            if (!IsValidIdRequest(requestData))
            {
                return;
            }
            
            Debug.LogMatchMaking($"Starting Finding Party games. InParty: {requestData.InParty}");
            
            currentFindType = ServerStatus.Matchmaked;
            matchmakingGamesFilter = MatchmakingGamesFilter.CreateGamesFilter();
            findedMatchType = matchType;

            StartFindDelay = newStartFindDelay;
            
            if (StartFindDelay > 0 && delayFirst)
            {                
                SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(DelayedStartFindGames, StartFindDelay, requestData);
                return;
            }
           
            FindGames(currentFindType, requestData, matchType);
        }
        
        /// <summary>
        /// Starts the status cycle at Started. Unlike FindPartyGame it does not check the request
        /// id itself. The check happens in FindGames, so even a stale request resets
        /// currentFindType and the filter here. Matchmake failures also call this method, so each
        /// failure restarts from Started.
        /// </summary>
        public void Find(RequestData requstData, MatchType? matchType = null, bool delayFirst = true, float newStartFindDelay = 0)
        {
            Debug.LogMatchMaking($"Starting Finding games. InParty: {requstData.InParty}");
            
            currentFindType = ServerStatus.Started;
            matchmakingGamesFilter = MatchmakingGamesFilter.CreateGamesFilter();
            findedMatchType = matchType;

            StartFindDelay = newStartFindDelay;
            
            if (StartFindDelay > 0 && delayFirst)
            {                
                SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(DelayedStartFindGames, StartFindDelay, requstData);
                return;
            }
           
            FindGames(currentFindType, requstData, matchType);
        }

        /// <summary>
        /// Timer callback. It reads currentFindType and findedMatchType when it fires, not when it
        /// was scheduled.
        /// </summary>
        private void DelayedStartFindGames(RequestData requestData)
        {
            Debug.LogMatchMaking($"DelayedStartFindGames FIND! InParty: {requestData.InParty}");
            FindGames(currentFindType, requestData, findedMatchType);
        }

        /// <summary>
        /// Timer callback for the wrap back to the first status. It uses the nextFindType set by
        /// StartSearhByServerType.
        /// </summary>
        private void DelayedLastFindGames(RequestData requestData)
        {
            Debug.LogMatchMaking($"DelayedLastFindGames FIND! InParty: {requestData.InParty}");
            FindGames(nextFindType, requestData, findedMatchType);
        }

        /// <summary>
        /// Makes a new request with no callback. Every pending query, timer or Matchmake response
        /// for the old request then fails the id check and stops.
        /// </summary>
        public void AbortSearch()
        {
            Debug.LogMatchMaking("ABORT SEARCH");
			currentRequest = GenerateRequest(false, null);
        }
        
        /// <summary>
        /// Builds the tag set for a query on one status. It answers from the shared cache while
        /// that is still fresh and asks PlayFab otherwise; either way the games reach
        /// ResponseFindGames.
        /// </summary>
        private void FindGames(ServerStatus serverStatus, RequestData requestData, MatchType? matchType = null)
        {
            if (!IsValidIdRequest(requestData))
            {
                return;
            }
            
            Debug.LogMatchMaking($"Start FindGames. Status: {serverStatus} inParty: {requestData.InParty}");
            
            Dictionary<string, string> tags = new Dictionary<string, string>()
            {
                {"ServerVersion", Client.PlayFabSessionController.PlayFabConnectionData.ServerVersion},
                {"CloseConnection", false.ToString()},
                {"GameServersRegion", Client.RegionInfoController.CurrentRegion.ToString()},
            };

            // Only the Started query filters on the ServerStatus tag on the server side.
            // Matchmaked games are separated from Started ones by FilterByServerStatus in
            // AddCachedGames.
            if (serverStatus == ServerStatus.Started)
            {
                tags.Add("ServerStatus", serverStatus.ToString());
            }

            // With no match type, the cohort and party tags are built as for MatchType.Captured. A
            // null result, from a missing cohorts config or the Empty status, adds nothing.
            Dictionary<string, string> additionalTags = matchType == null ? GetAdditionalTagsByType(MatchType.Captured, serverStatus, requestData.InParty) : GetAdditionalTagsByType(matchType.Value, serverStatus, requestData.InParty);;

            if (additionalTags != null)
            {
                foreach (var tag in additionalTags)
                {
                    tags.Add(tag.Key, tag.Value);
                }
            }

            TryAddMatchTypeToTags(ref tags, matchType);
            
            CurrentGamesRequest currentGamesRequest = PlayFabRequestHelper.GetCurrentGameRequest(tags);
            
            void OnError(PlayFabError error)
            {
                Debug.LogErrorMatchMaking($"Playfab error! Message {error.ErrorMessage}");
                PlayfabError(requestData);
            }

            void GetCurrentGamesResult(CurrentGamesResult result)
            {
                Debug.LogMatchMaking($"FindGames Responce: GameCount: {result?.GameCount}");
                // One response fills the cache for the queried status. For Started or Matchmaked
                // it also fills the cache for the other of the two, passing isFromRequest false
                // for that second entry.
                AddCachedGames(result, serverStatus, true);

                if (serverStatus == ServerStatus.Matchmaked)
                {
                    AddCachedGames(result, ServerStatus.Started, false);
                }
                else if (serverStatus == ServerStatus.Started)
                {
                    AddCachedGames(result, ServerStatus.Matchmaked, false);
                }

                // Answers from the cache entry just filled rather than from the raw result, so
                // both paths hand ResponseFindGames the same filtered list.
                ResponseFindGames(Client.CachedGamesHandler.CachedServers[serverStatus].Games, requestData);
            }

            // Set before either path runs, because ResponseFindGames reads currentFindType for its
            // filters and to choose the next status.
            currentFindType = serverStatus;

            // The cache serves until NextChangindTime. It is compared with unscaled time, so
            // pausing or slowing the game clock does not stretch it.
            if (Client.CachedGamesHandler.CachedServers.ContainsKey(serverStatus) && Time.unscaledTime < Client.CachedGamesHandler.CachedServers[serverStatus].NextChangindTime)
            {
                Debug.LogMatchMaking($"-PlayFabClientAPI Get CACHED Games. LeftTime: {Client.CachedGamesHandler.CachedServers[serverStatus].NextChangindTime - Time.unscaledTime}");
                ResponseFindGames(Client.CachedGamesHandler.CachedServers[serverStatus].Games, requestData);
            }
            else
            {
                Debug.LogMatchMaking("-PlayFabClientAPI Get CURRENT(!) Games");
                PlayFabClientAPI.GetCurrentGames(currentGamesRequest, GetCurrentGamesResult, OnError);
            }
        }
        
        /// <summary>
        /// Keeps only games matching serverStatus before storing them. The list handed to the
        /// filter is a new copy of result.Games, not the result's own list.
        /// </summary>
        private void AddCachedGames(CurrentGamesResult result, ServerStatus serverStatus, bool isFromRequest)
        {
            var gameServers = matchmakingGamesFilter.FilterByServerStatus(new List<GameInfo>(result.Games), serverStatus);
            Client.CachedGamesHandler.AddCachedGamesList(gameServers, serverStatus, isFromRequest);
        }
        
        /// <summary>
        /// Narrows the list in stages: start and life time, then group, then ranks, levels and
        /// mode, then lobbies this client already tried. Any stage that leaves nothing sends the
        /// search to nextFindType; otherwise the first game left is matchmaked.
        /// </summary>
        private void ResponseFindGames(List<GameInfo> startedGamesList, RequestData requestData)
        {
            if (!IsValidIdRequest(requestData))
            {
                Debug.LogMatchMaking("ResponseFindGames STOP FIND BY NORMAL");
                return;
            }

            Debug.LogMatchMaking($"We response games. Type: {currentFindType} count: {startedGamesList?.Count}");
            // Computed up front because every failing branch below continues with it. GetNext
            // takes InParty, so the order of statuses depends on party state.
            nextFindType = currentFindType.GetNext(requestData.InParty);

            startedGamesList = matchmakingGamesFilter.FilterByStartAndLifeTime(startedGamesList);

            if (!IsValidGameServers(startedGamesList))
            {
                Debug.LogMatchMaking($"Can't find any games by filter! Try to looking for next type games. Type {nextFindType} no background");
                StartSearhByServerType(nextFindType, requestData);
                
                return;
            }
            
            startedGamesList = matchmakingGamesFilter.FilterByGroup(startedGamesList, currentFindType);

            if (!IsValidGameServers(startedGamesList))
            {
                Debug.LogMatchMaking($"Can't find group parameters at games by type! Try to looking for type games. Type {nextFindType} no background");
                StartSearhByServerType(nextFindType, requestData);
                
                return;
            }
            
            startedGamesList = matchmakingGamesFilter.FilterByRangs(startedGamesList, currentFindType);
            startedGamesList = matchmakingGamesFilter.FilterByLevels(startedGamesList, currentFindType);
            startedGamesList = matchmakingGamesFilter.FilterByMode(startedGamesList, currentFindType);

            if (!IsValidGameServers(startedGamesList))
            {
                Debug.LogMatchMaking($"Can't find game by rang parameters at games by type! Try to looking for next type games. Type {nextFindType} no background");
                StartSearhByServerType(nextFindType, requestData);
                
                return;
            }

            // Removes the first occurrence of each recorded lobby id; SendServerDataRequest fills
            // LastLobbyIds. Example: games A, B and C, with A and C recorded, leave only B.
            if (startedGamesList.Count > 0 && Client.MatchmakingController.LastLobbyIds.Count > 0)
            {

                foreach (var lobbyId in Client.MatchmakingController.LastLobbyIds)
                {
                    for (int i = 0; i < startedGamesList.Count; i++)
                    {
                        if (startedGamesList[i].LobbyID == lobbyId)
                        {
                            Debug.LogMatchMaking($"This is server {lobbyId} that we already has been, skip it.");
                            startedGamesList.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            // Reached when every game that passed the filters was already tried.
            if (startedGamesList.Count == 0)
            {
                Debug.LogMatchMaking("Started games count equals 0");
                StartSearhByServerType(nextFindType, requestData);
                return;
            }

            Debug.LogMatchMaking($"Type {currentFindType} is finded game server no background");
            SendServerDataRequest(startedGamesList.First(), requestData);
        }

        /// <summary>
        /// Calls DelayedStartFindGames directly, so a failed query retries at once with
        /// currentFindType and without the StartFindDelay wait.
        /// </summary>
        private void PlayfabError(RequestData requestData)
        {
            DelayedStartFindGames(requestData);
        }

        /// <summary>
        /// Records the lobby in LastLobbyIds before calling Matchmake, so later runs of
        /// ResponseFindGames skip it even if this attempt fails.
        /// </summary>
        private void SendServerDataRequest(GameInfo gameInfo, RequestData requestData)
        {
            if (!Client.MatchmakingController.LastLobbyIds.Contains(gameInfo.LobbyID))
            {
                Client.MatchmakingController.LastLobbyIds.Add(gameInfo.LobbyID);
            }
            
            Debug.LogMatchMaking($"SendServerDataRequest - Start. Lobby id: {gameInfo.LobbyID}");
            
            MatchmakeRequest request = new MatchmakeRequest
            {
                LobbyId = gameInfo.LobbyID,
            };


            void MatchmakeResult(MatchmakeResult matchmakeResult)
            {
                Debug.LogMatchMaking($"Matchmaked server data response! Lobby id: {matchmakeResult.LobbyID}");
                
                // Joins the connection fields from Matchmake with the game metadata from the
                // chosen GameInfo. A missing port becomes -1.
                var server = new ServerData
                {
                    Expires = matchmakeResult.Expires,
                    Host = matchmakeResult.ServerHostname,
                    LobbyId = matchmakeResult.LobbyID,
                    PollWaitTimeMs = matchmakeResult.PollWaitTimeMS,
                    Port = matchmakeResult.ServerPort ?? -1,
                    Status = matchmakeResult.Status,
                    Ticket = matchmakeResult.Ticket,
                    GameServerData = gameInfo.GameServerData,
                    GameMode = gameInfo.GameMode,
                    BuildVersion = gameInfo.BuildVersion,
                    LastHeartbeat = gameInfo.LastHeartbeat,
                    GameServerState = gameInfo.GameServerStateEnum,
                    MaxPlayers = gameInfo.MaxPlayers,
                    PlayerUserIds = gameInfo.PlayerUserIds,
                    RunTime = gameInfo.RunTime,
                    StatisticName = gameInfo.StatisticName,
                    Tags = gameInfo.Tags
                };
                
                // Any status other than Complete restarts the whole search from Started after the
                // delay.
                if (server.Status != MatchmakeStatus.Complete)
                {
                    Find(requestData, findedMatchType, true);
                    return;
                }

                
                // Checked only after a Complete status, so a request replaced in the meantime gets
                // no callback.
                if (!IsValidIdRequest(requestData))
                {
                    Debug.LogErrorMatchMaking("SendServerDataRequest - STOP FIND BY BACKGROUND!? ШО ЗА ЭВЕНТ????");
                    return;
                }
                
                requestData.CompleteFindGameServer?.Invoke(server);
            }
            
            void JoinServerManyPlayersError(PlayFabError error)
            {
                Debug.LogErrorMatchMaking($"SendServerDataRequest - Error PlayFabClientAPI.Matchmake! PlayFabError: {error.GenerateErrorReport()} | Code: {error.Error}");
                
                // For these three errors the lobby is dropped from LastLobbyIds so a later search
                // may offer it again. Any other error keeps it excluded.
                if (error.Error == PlayFabErrorCode.GameFull || error.Error == PlayFabErrorCode.GameServerComponentIsNotContinueGameProcessNow || error.Error == PlayFabErrorCode.CouldNotConnectToLobby)
                {
                    Client.MatchmakingController.LastLobbyIds.Remove(gameInfo.LobbyID);
                }
                
                Find(requestData, findedMatchType, true);
            }
            
            PlayFabClientAPI.Matchmake(request, MatchmakeResult, JoinServerManyPlayersError);
        }

        /// <summary>
        /// With a match type, adds its name under the ServerGameMode tag so the query returns only
        /// games of that mode.
        /// </summary>
        private void TryAddMatchTypeToTags(ref Dictionary<string, string> tags, MatchType? matchType)
        {
            if (matchType == null)
            {
                return;
            }
            
            string modeName = matchType.ToString();

            if (tags.ContainsKey(modeName))
            {
                Debug.LogErrorMatchMaking("Error! You try add dublicated matchType tag");
                return;
            }
            
            tags.Add("ServerGameMode", modeName);
        }

        private bool IsValidGameServers(List<GameInfo> gameServers)
        {
            return gameServers != null && gameServers.Count != 0;
        }

        /// <summary>
        /// If the next status is the first of the cycle for this party state, the query waits
        /// StartFindDelay seconds; otherwise it runs at once. Example: while no status finds
        /// anything, the search pauses once per full cycle.
        /// </summary>
        private void StartSearhByServerType(ServerStatus serverStatus, RequestData requestData)
        {
            if (serverStatus.IsFirst(requestData.InParty) && StartFindDelay > 0)
            {
                nextFindType = serverStatus;
                
                SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(DelayedLastFindGames, StartFindDelay, requestData);
            }
            else
            {
                FindGames(serverStatus, requestData, findedMatchType);
            }
        }

        /// <summary>
        /// For Matchmaked and Started queries, adds the player's cohort index. It also adds
        /// OnlyParty=False for a solo player, or CloseParty=False in a party, since !inParty is
        /// false there. It returns null for Empty, for any other status, or when the cohorts config
        /// is missing.
        /// </summary>
        private Dictionary<string, string> GetAdditionalTagsByType(MatchType matchType, ServerStatus serverStatus, bool inParty)
        {
            var cohorts = Client.PlayFabSessionController.CohortsConfig?.Cohorts;
            
            if (cohorts == null)
            {
                Debug.LogErrorMatchMaking("It's critical bug. Check!");
                return null;
            }

            int cohortIndex = GetCohortIndexByLevel(cohorts, PlayFabUserInfoCtrl.currentLevel);
            Dictionary<string, string> tags = new Dictionary<string, string>();
            
            switch (serverStatus)
            {
                case ServerStatus.Empty:
                    break;
                
                case ServerStatus.Matchmaked:
                    tags.Add("CohortIndex", cohortIndex.ToString());
                    
                    if (!inParty)
                        tags.Add("OnlyParty", false.ToString());
                    else
                        tags.Add("CloseParty", (!inParty).ToString());
                    
                    return tags;
                
                case ServerStatus.Started:
                    tags.Add("CohortIndex", cohortIndex.ToString());

                    if (!inParty)
                        tags.Add("OnlyParty", false.ToString());
                    else
                        tags.Add("CloseParty", (!inParty).ToString());
                    
                    return tags;
                
                default:
                    Debug.LogErrorMatchMaking("Don't find matchtype");
                    break;
            }
            
            return null;
        }

        /// <summary>
        /// Returns the first cohort whose MinLevel to MaxLevel range holds the level, with both
        /// ends inclusive. A level in no range maps to the last cohort, and an empty array gives
        /// -1. Example: with ranges 1-5 and 6-10, level 3 gives 0 and level 12 gives 1.
        /// </summary>
        private int GetCohortIndexByLevel(Shared.CohortsSettings.Cohort[] Cohorts, int level)
        {
            if (Cohorts == null || Cohorts.Length == 0)
            {
                Debug.LogError("You don't set cohorts in config. Fix this!");
                Debug.LogError($"Don't find cohort by level {level}. Check modes settings!");
                return -1;
            }

            for (int i = 0; i < Cohorts.Length; i++)
            {
                if (Cohorts[i].MinLevel <= level && Cohorts[i].MaxLevel >= level)
                {
                    return i;
                }
            }
            
            return Cohorts.Length - 1;
        }
        
        /// <summary>
        /// The single staleness gate: only the request from the latest GenerateRequest or
        /// AbortSearch passes.
        /// </summary>
        private bool IsValidIdRequest(RequestData requestData)
        {
            return requestData.Id == currentRequest.Id;
        }
    }
}
