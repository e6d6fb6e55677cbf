// Stand-in for the dedicated game server (not in this tree): the game it runs, with the tags it registers with the back end's games list.
using System.Collections.Generic;
using UnityEngine;

namespace GameServerStandIn
{
    /// <summary>
    /// The one game this server runs, as the back end lists it: its lobby, build and region (the
    /// server's settings), and the tags kept from the players in it.
    /// </summary>
    public static partial class LocalGameServer
    {
        /// <summary>The build the server runs; the client asks for its own build's games.</summary>
        public static string Version = Application.version;

        /// <summary>The region the server stands in (the title's default region).</summary>
        public static string Region = "EU";

        /// <summary>Places in each team.</summary>
        public static int TeamSize = 4;

        /// <summary>The level cohort the server takes players of (the first: new players).</summary>
        public static string CohortIndex = "0";

        /// <summary>The lobby of the game: the server's address.</summary>
        public static string LobbyId
        {
            get { return Address + ":" + Port; }
        }

        /// <summary>The PlayFab ids of the players matched into the game.</summary>
        public static List<string> PlayerIds()
        {
            return new List<string>(matchedPlayers.Keys);
        }

        /// <summary>
        /// The game's tags: empty until a player is matched into it, then started (the server waits
        /// for no one) in that player's mode; free places per team from the players in it.
        /// </summary>
        public static Dictionary<string, string> Tags()
        {
            int team0 = 0;
            int team1 = 0;
            string mode = null;
            foreach (Player player in matchedPlayers.Values)
            {
                if (player.Team == Team1)
                {
                    team1++;
                }
                else
                {
                    team0++;
                }
                mode = mode ?? player.MatchType;
            }
            Dictionary<string, string> tags = new Dictionary<string, string>
            {
                ["ServerStatus"] = mode == null ? "Empty" : "Started",
                ["ServerVersion"] = Version,
                ["GameServersRegion"] = Region,
                ["CloseConnection"] = false.ToString(),
                ["CohortIndex"] = CohortIndex,
                ["OnlyParty"] = false.ToString(),
                ["CloseParty"] = false.ToString(),
                ["RankTag"] = "0_" + int.MaxValue,
                ["LevelIndex"] = "0_" + int.MaxValue,
                ["Team0"] = System.Math.Max(0, TeamSize - team0).ToString(),
                ["Team1"] = System.Math.Max(0, TeamSize - team1).ToString(),
            };
            if (mode != null)
            {
                tags["ServerGameMode"] = mode;
            }
            return tags;
        }
    }
}
