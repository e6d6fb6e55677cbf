/*
 * Mutable state of the current search: server status, the found server and its lobby id.
 */
namespace Core.Matchmaking
{
    public class MatchmakingData
    {
        public ServerStatus ServerStatus;
        public ServerData ServerData;
        public string LobbyId;
    }
}
