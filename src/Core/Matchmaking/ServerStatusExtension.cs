/*
 * Steps through server statuses for searching, plus a label for match types. Party searches
 * alternate between Empty and Matchmaked. Solo searches cycle Empty → Started → Matchmaked →
 * Empty. IsFirst marks the status that follows Empty in each cycle. GetString gives "Random" for
 * no match type and the enum name otherwise.
 */
using UnityEngine;

namespace Core.Matchmaking
{
    public static class ServerStatusExtension
    {
        public static ServerStatus GetNext(this ServerStatus serverStatus, bool isParty)
        {
            if (isParty)
            {
                switch (serverStatus)
                {
                    case ServerStatus.Empty:
                        return ServerStatus.Matchmaked;
                    case ServerStatus.Matchmaked:
                        return ServerStatus.Empty;
                    // Started is not part of the party cycle; it is logged and mapped back to
                    // Empty.
                    case ServerStatus.Started:
                        Debug.LogError($"Don't find server status type: {serverStatus}");
                        return ServerStatus.Empty;
                    default:
                        Debug.LogError($"Don't find server status type: {serverStatus}");
                        break;
                }
            }
            else
            {
                switch (serverStatus)
                {
                    case ServerStatus.Empty:
                        return ServerStatus.Started;
                    case ServerStatus.Matchmaked:
                        return ServerStatus.Empty;
                    case ServerStatus.Started:
                        return ServerStatus.Matchmaked;
                    default:
                        Debug.LogError($"Don't find server status type: {serverStatus}");
                        break;
                }
            }
            // Reached only for values not listed above; the value is returned unchanged after the
            // error log.
            return serverStatus;
            
        }

        /// <summary>
        /// True for the status that GetNext produces from Empty: Matchmaked for parties, Started
        /// otherwise.
        /// </summary>
        public static bool IsFirst(this ServerStatus serverStatus, bool isParty)
        {
            if (isParty)
            {
                return serverStatus == ServerStatus.Matchmaked;
            }
            else
            {
                return serverStatus == ServerStatus.Started;
            }
        }

        public static string GetString(this MatchType? matchType)
        {
            if (!matchType.HasValue)
            {
                return "Random";
            }
            return matchType.ToString();
        }
    }
}
