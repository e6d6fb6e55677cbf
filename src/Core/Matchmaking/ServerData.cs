/*
 * Mutable record of a game server found by matchmaking. It holds connection fields (host, port,
 * lobby id, ticket) and PlayFab matchmake and instance details. MatchType null means random;
 * LoadScene refuses to load without it. The lobby-id join fills only the connection, status and
 * match type fields.
 */
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;

namespace Core.Matchmaking
{
    public class ServerData
    {
        public MatchType? MatchType;
        public string LobbyId;
        public int Port;
        public string Host;
        public string Ticket;
        public string Expires;
        public int? PollWaitTimeMs;
        public MatchmakeStatus? Status;
        public string BuildVersion;
        public string GameMode;
        public string StatisticName;
        public int? MaxPlayers;
        public List<string> PlayerUserIds;
        public uint RunTime;
        public GameInstanceState? GameServerState;
        public string GameServerData;
        public Dictionary<string, string> Tags;
        public DateTime? LastHeartbeat;
    }
}
