using Shared.Core;

namespace Core
{
    /// <summary>
    /// Ids of the messages the client sends to the game server; the values are those of
    /// GameServerMsgTypes, which client and server share.
    /// </summary>
    public enum CustomMsgType : short
    {
        OnCustomServerConnect = GameServerMsgTypes.OnCustomServerConnect,
        MatchmakeMsg = GameServerMsgTypes.Matchmake,
    }
}
