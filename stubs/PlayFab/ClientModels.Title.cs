// Stand-in for the PlayFab client SDK (PlayFab.ClientModels): title, matchmaking and cloud-script models.
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    // ---- title ----

    /// <summary>
    /// Parameters of a GetTitleData call.
    /// </summary>
    public class GetTitleDataRequest : PlayFabRequestCommon
    {
        public List<string> Keys;
    }

    /// <summary>
    /// Answer of a GetTitleData call.
    /// </summary>
    public class GetTitleDataResult : PlayFabResultCommon
    {
        public Dictionary<string, string> Data;
    }

    /// <summary>
    /// Part of the back end's answers: TitleNewsItem.
    /// </summary>
    public class TitleNewsItem
    {
        public DateTime Timestamp;
        public string NewsId;
        public string Title;
        public string Body;
    }

    /// <summary>
    /// Parameters of a GetTitleNews call.
    /// </summary>
    public class GetTitleNewsRequest : PlayFabRequestCommon
    {
        public int? Count;
    }

    /// <summary>
    /// Answer of a GetTitleNews call.
    /// </summary>
    public class GetTitleNewsResult : PlayFabResultCommon
    {
        public List<TitleNewsItem> News;
    }

    /// <summary>
    /// Parameters of a GetTime call.
    /// </summary>
    public class GetTimeRequest : PlayFabRequestCommon
    {
    }

    /// <summary>
    /// Answer of a GetTime call.
    /// </summary>
    public class GetTimeResult : PlayFabResultCommon
    {
        public DateTime Time;
    }

    /// <summary>
    /// Parameters of a GetPhotonAuthenticationToken call.
    /// </summary>
    public class GetPhotonAuthenticationTokenRequest : PlayFabRequestCommon
    {
        public string PhotonApplicationId;
    }

    /// <summary>
    /// Answer of a GetPhotonAuthenticationToken call.
    /// </summary>
    public class GetPhotonAuthenticationTokenResult : PlayFabResultCommon
    {
        public string PhotonCustomAuthenticationToken;
    }

    // ---- matchmaking ----

    /// <summary>
    /// Outcome of a matchmake call.
    /// </summary>
    public enum MatchmakeStatus
    {
        Complete,
        Waiting,
        GameNotFound,
    }

    /// <summary>
    /// State of a running game server.
    /// </summary>
    public enum GameInstanceState
    {
        Open,
        Closed
    }

    /// <summary>
    /// One running game as the back end lists it.
    /// </summary>
    public class GameInfo
    {
        public Region? Region;
        public string LobbyID;
        public string BuildVersion;
        public string GameMode;
        public string StatisticName;
        public int? MaxPlayers;
        public List<string> PlayerUserIds;
        public uint RunTime;
        public GameInstanceState? GameServerStateEnum;
        public string GameServerData;
        public Dictionary<string, string> Tags;
        public DateTime? LastHeartbeat;
    }

    /// <summary>
    /// Parameters of a CurrentGames call.
    /// </summary>
    public class CurrentGamesRequest : PlayFabRequestCommon
    {
        public Region? Region;
        public string BuildVersion;
        public string GameMode;
        public string StatisticName;
        public CollectionFilter TagFilter;
    }

    /// <summary>
    /// Answer of a CurrentGames call.
    /// </summary>
    public class CurrentGamesResult : PlayFabResultCommon
    {
        public List<GameInfo> Games;
        public int GameCount;
    }

    /// <summary>
    /// Parameters of a Matchmake call.
    /// </summary>
    public class MatchmakeRequest : PlayFabRequestCommon
    {
        public string LobbyId;
        public string BuildVersion;
    }

    /// <summary>
    /// Answer of a Matchmake call.
    /// </summary>
    public class MatchmakeResult : PlayFabResultCommon
    {
        public string LobbyID;
        public string ServerHostname;
        public int? ServerPort;
        public string Ticket;
        public string Expires;
        public int? PollWaitTimeMS;
        public MatchmakeStatus? Status;
    }

    // ---- cloud script ----

    /// <summary>
    /// Part of the back end's answers: LogStatement.
    /// </summary>
    public class LogStatement
    {
        public string Level;
        public string Message;
        public object Data;
    }

    /// <summary>
    /// Part of the back end's answers: ScriptExecutionError.
    /// </summary>
    public class ScriptExecutionError
    {
        public string Error;
        public string Message;
        public string StackTrace;
    }

    /// <summary>
    /// Parameters of a ExecuteCloudScript call.
    /// </summary>
    public class ExecuteCloudScriptRequest : PlayFabRequestCommon
    {
        public string FunctionName;
        public object FunctionParameter;
        public int? SpecificRevision;
    }

    /// <summary>
    /// Answer of a cloud-script call; FunctionResult is what the function returned.
    /// </summary>
    public class ExecuteCloudScriptResult : PlayFabResultCommon
    {
        public string FunctionName;
        public object FunctionResult;
        public List<LogStatement> Logs;
        public ScriptExecutionError Error;
    }
}
