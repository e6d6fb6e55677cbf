/*
 * Immutable holder for one game-server search: an id, a party flag, and a callback taking the
 * found ServerData, all set in the constructor.
 */
using System;

namespace Core.Matchmaking
{
    public class RequestData
    {
        public RequestData(int id, bool inParty, Action<ServerData> completeFindGameServer)
        {
            Id = id;
            InParty = inParty;
            CompleteFindGameServer = completeFindGameServer;
        }

        public bool InParty { get; }

        public Action<ServerData> CompleteFindGameServer { get; }

        public int Id { get; }
    }
}
