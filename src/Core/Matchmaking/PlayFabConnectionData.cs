/*
 * Serializable connection settings: local host and port, build and server versions, and game mode.
 */
#pragma warning disable
using System;

namespace Core.Matchmaking {
    [Serializable]
    public class PlayFabConnectionData
    {
        public string LocalHost;
        public int LocalPort;
        public string BuildVersion;
        public string ServerVersion;
        public MatchType GameMode;
    }
}
