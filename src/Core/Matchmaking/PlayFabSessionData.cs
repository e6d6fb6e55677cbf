/*
 * Serializable holder for a PlayFab player id and its session ticket.
 */
#pragma warning disable
using System;

namespace Core.Matchmaking {
    [Serializable]
    public class PlayFabSessionData
    {
        public string PlayFabId;
        public string SessionTicket;
    }
}
