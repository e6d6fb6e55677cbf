/*
 * Narrows a list of PlayFab game servers to those the local player may join, removing entries in
 * place according to tags on each GameInfo. A factory picks a subclass per match type. Each
 * virtual filter walks the list, drops failing entries with RemoveAt, steps the index back, and
 * returns the same list instance, so calls can be chained. Most filters skip all checks when the
 * status is Archive. The rank, level and group checks compare tag values against figures read from
 * MatchRoomController.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.MatchGameRoom;
using Core.Matchmaking;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Matchmaking
{
    public class MatchmakingGamesFilter
    {
        /// <summary>
        /// With no match type, or with DeathMatch, this returns the base filter, while Captured and
        /// WaterDefence get their own subclasses. Any other value logs an error and falls back to
        /// the base filter.
        /// </summary>
        public static MatchmakingGamesFilter CreateGamesFilter(MatchType? matchType = null)
        {
            if (!matchType.HasValue) return new MatchmakingGamesFilter();
            switch (matchType)
            {
                case MatchType.Captured:
                    return new MatchmakingCapturePointsFilter();
                case MatchType.DeathMatch:
                    return new MatchmakingGamesFilter();
                case MatchType.WaterDefence:
                    return new MatchmakingWaterDefenceFilter();
            }

            Debug.LogErrorMatchMaking(String.Format("Don't find match type {0}", matchType));
            return new MatchmakingGamesFilter();
        }

        public virtual List<GameInfo> FilterByRangs(List<GameInfo> gameServers, ServerStatus serverStatus)
        {
            if (serverStatus == ServerStatus.Archive)
                return gameServers;

            // This is the rank of the highest-ranked team member; a server stays only if this
            // value lies within its "min_max" RankTag range, bounds included.
            var maxRank = MatchRoomController.GetMaxRankInTeam();

            for (var i = 0; i < gameServers.Count; i++)
            {
                if (!gameServers[i].Tags.ContainsKey("RankTag"))
                {
                    Debug.LogErrorMatchMaking("Don't find rank tag! Error. Check server code!");
                    // Removing at i shifts later entries down, so the i-- makes the loop revisit
                    // the same index; without it the server after a removed one would be skipped.
                    gameServers.RemoveAt(i);
                    i--;
                    continue;
                }

                var tagData = gameServers[i].Tags["RankTag"];
                // A missing tag is logged, but an empty tag or one without an underscore is
                // dropped silently.
                if (string.IsNullOrEmpty(tagData) || !tagData.Contains("_"))
                {
                    gameServers.RemoveAt(i);
                    i--;
                    continue;
                }

                // Text before the first underscore is the minimum and text after it the maximum.
                // For "3_7", a maxRank of 5 keeps the server and 8 removes it. int.Parse throws on
                // non-numeric parts such as "a_7", and on "3_7_9", where the maximum part becomes
                // "7_9".
                var teamMinRank = int.Parse(tagData.Substring(0, tagData.IndexOf("_", StringComparison.Ordinal)));
                var teamMaxRank = int.Parse(tagData.Substring(tagData.IndexOf("_", StringComparison.Ordinal) + 1));
                if (maxRank >= teamMinRank && maxRank <= teamMaxRank)
                {
                    continue;
                }

                Debug.LogMatchMaking("Remove server by tag");
                gameServers.RemoveAt(i);
                i--;
            }

            return gameServers;
        }

        public virtual List<GameInfo> FilterByLevels(List<GameInfo> gameServers, ServerStatus serverStatus)
        {
            // The level is read before the Archive check, unlike the rank filter; the LevelIndex
            // tag is parsed the same way as RankTag.
            var maxLevel = MatchRoomController.GetMaxLevel();
            if (serverStatus == ServerStatus.Archive)
                return gameServers;

            for (var i = 0; i < gameServers.Count; i++)
            {
                if (!gameServers[i].Tags.ContainsKey("LevelIndex"))
                {
                    Debug.LogErrorMatchMaking("Don't find level tag! Error. Check server code!");
                    gameServers.RemoveAt(i);
                    i--;
                    continue;
                }

                var tagData = gameServers[i].Tags["LevelIndex"];
                if (string.IsNullOrEmpty(tagData) || !tagData.Contains("_"))
                {
                    gameServers.RemoveAt(i);
                    i--;
                    continue;
                }

                var minLevelForGroup = int.Parse(tagData.Substring(0, tagData.IndexOf("_", StringComparison.Ordinal)));
                var maxLevelForGroup =
                    int.Parse(tagData.Substring(tagData.IndexOf("_", StringComparison.Ordinal) + 1));
                // Both bounds are inclusive, so "1_10" with a maxLevel of 10 keeps the server.
                if (maxLevel >= minLevelForGroup && maxLevel <= maxLevelForGroup) continue;

                Debug.LogMatchMaking("Remove server by level");
                gameServers.RemoveAt(i);
                i--;
            }

            return gameServers;
        }

        public virtual List<GameInfo> FilterByGroup(List<GameInfo> gameServers, ServerStatus serverStatus)
        {
            if (serverStatus == ServerStatus.Archive)
                return gameServers;

            // These are the member counts of the local room's two teams. Servers carry matching
            // tags keyed by the enum names "Team0" and "Team1", whose values are parsed as int.
            var maxGroupCount = MatchRoomController.CountMembersInTeam((int) Team.Team0);
            var enemeyGroupCount = MatchRoomController.CountMembersInTeam((int) Team.Team1);

            var team0Key = Team.Team0.ToString();
            var team1Key = Team.Team1.ToString();

            for (var i = 0; i < gameServers.Count; i++)
            {
                var serverInfo = gameServers[i];

                if (!serverInfo.Tags.ContainsKey(team0Key))
                {
                    gameServers.RemoveAt(i);
                    i--;
                    continue;
                }

                if (!serverInfo.Tags.ContainsKey(team1Key))
                {
                    gameServers.RemoveAt(i);
                    i--;
                    continue;
                }

                var team0Group = int.Parse(serverInfo.Tags[team0Key]);
                var team1Group = int.Parse(serverInfo.Tags[team1Key]);

                // Outside a group, a server is removed only when its two team tags sum to zero:
                // "0" and "0" removes it, while "0" and "2" keeps it.
                if (!MatchRoomController.IsInGroup)
                {
                    Debug.LogMatchMaking("Don't in group");

                    if (team0Group + team1Group == 0)
                    {
                        gameServers.RemoveAt(i);
                        i--;
                    }

                    continue;
                }

                // In a group, a server is removed only when both local counts exceed the server's
                // values. Counts of 3 and 2 against tags of 2 and 1 remove it; against tags of 3
                // and 1 it stays, because team 0 is not larger.
                if (maxGroupCount > team0Group && enemeyGroupCount > team1Group)
                {
                    gameServers.RemoveAt(i);
                    i--;
                    continue;
                }
            }

            return gameServers;
        }

        /// <summary>
        /// There is no Archive bypass here. The "ServerStatus" tag is read with the indexer rather
        /// than a ContainsKey check, and it is compared to the enum name with case-sensitive string
        /// equality.
        /// </summary>
        public virtual List<GameInfo> FilterByServerStatus(List<GameInfo> gameServers, ServerStatus necessaryStatus)
        {
            for (var i = 0; i < gameServers.Count; i++)
            {
                var server = gameServers[i];

                var serverStatus = server.Tags["ServerStatus"];
                if (serverStatus.Equals(necessaryStatus.ToString())) continue;

                gameServers.RemoveAt(i);
                i--;
            }

            return gameServers;
        }

        /// <summary>
        /// A server is kept only when both validators pass; both validators below return true, so
        /// no server is removed.
        /// </summary>
        public virtual List<GameInfo> FilterByStartAndLifeTime(List<GameInfo> gameServers)
        {
            for (var i = 0; i < gameServers.Count; i++)
            {
                var server = gameServers[i];

                if (ValidateGameServerLifeTime(server) && ValidateGameServerStartTime(server)) continue;

                gameServers.RemoveAt(i);
                i--;
            }

            return gameServers;
        }

        /// <summary>
        /// Removes servers for which the start-time check fails; with the validator returning
        /// true, no server is removed.
        /// </summary>
        public virtual List<GameInfo> FilterByStartTime(List<GameInfo> gameServers)
        {
            for (var i = 0; i < gameServers.Count; i++)
            {
                var server = gameServers[i];

                if (ValidateGameServerStartTime(server)) continue;

                gameServers.RemoveAt(i);
                i--;
            }

            return gameServers;
        }

        /// <summary>
        /// Removes servers for which the lifetime check fails; with the validator returning true,
        /// no server is removed.
        /// </summary>
        public virtual List<GameInfo> FilterByLifeTime(List<GameInfo> gameServers)
        {
            for (var i = 0; i < gameServers.Count; i++)
            {
                var server = gameServers[i];

                if (ValidateGameServerLifeTime(server)) continue;

                gameServers.RemoveAt(i);
                i--;
            }

            return gameServers;
        }

        /// <summary>
        /// The keep-or-remove decision for each server comes from ValidateGameServerByMode.
        /// </summary>
        public virtual List<GameInfo> FilterByMode(List<GameInfo> gameServers, ServerStatus serverStatus)
        {
            if (serverStatus == ServerStatus.Archive)
            {
                return gameServers;
            }

            for (var i = 0; i < gameServers.Count; i++)
            {
                if (ValidateGameServerByMode(gameServers[i])) continue;

                gameServers.RemoveAt(i);
                i--;
            }

            return gameServers;
        }

        /// <summary>
        /// A server is accepted when the current match type is Any, when it has no ServerGameMode
        /// tag, or when that tag equals the match type's enum name. An exception while reading is
        /// logged and also accepts, so only a present, mismatching tag rejects.
        /// </summary>
        protected bool ValidateGameServerByMode(GameInfo gameInfo)
        {
            if (MatchTypeHandler.CurrentMatchTypeHandler.CurrentMatchType == MatchType.Any) return true;

            if (!gameInfo.Tags.ContainsKey("ServerGameMode")) return true;

            try
            {
                var serverGameMode = gameInfo.Tags["ServerGameMode"];
                var currentGameMode = MatchTypeHandler.CurrentMatchTypeHandler.CurrentMatchType;
                if (currentGameMode.ToString().Equals(serverGameMode))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return true;
            }

            return false;
        }

        /// <summary>
        /// This returns true for every server, so any filter relying on it keeps all entries.
        /// </summary>
        protected bool ValidateGameServerStartTime(GameInfo gameInfo)
        {
            return true;
        }

        /// <summary>
        /// Like the start-time check, this passes every server unconditionally.
        /// </summary>
        protected bool ValidateGameServerLifeTime(GameInfo gameInfo)
        {
            return true;
        }
    }
}
