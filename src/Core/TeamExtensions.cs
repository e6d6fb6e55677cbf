/*
 * Packs sets of Team values into a single int bitmask, bit n for team value n, and unpacks them
 * again, for both hash sets and team-to-flag dictionaries.
 */
using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;

namespace Core
{
    public static class TeamExtensions
    {
        /// <summary>
        /// Example: teams with values 0 and 2 give 1 | 4 = 5. Shift counts in C# wrap at 32, so
        /// only team values 0 to 31 get distinct bits.
        /// </summary>
        public static int SerializeHashSet(this HashSet<Team> hashSet)
        {
            var result = 0;
            foreach (var team in hashSet)
            {
                result |= 1 << (int) team;
            }

            return result;
        }

        public static void DeserializeHashSet(this HashSet<Team> hashSet, int input)
        {
            // Clears first, so the set ends up holding exactly the Team values whose bits are set;
            // set bits with no matching Team value are ignored.
            hashSet.Clear();
            foreach (var team in Enum.GetValues(typeof(Team)))
            {
                if (input.SerializedVisibleDictionaryHasTeam((Team)team))
                {
                    hashSet.Add((Team)team);
                }
            }
        }

        public static bool SerializedHashSetHasTeam(this int input, Team team)
        {
            return (input & 1 << (int) team) != 0;
        }

        /// <summary>
        /// Only teams mapped to true set a bit; teams mapped to false and absent teams both read
        /// back as unset.
        /// </summary>
        public static int SerializeVisibleDictionary(this Dictionary<Team, bool> hashSet)
        {
            var result = 0;
            foreach (var checkedPair in hashSet)
            {
                if (!checkedPair.Value) continue;
                result |= 1 << (int) checkedPair.Key;
            }

            return result;
        }

        public static bool SerializedVisibleDictionaryHasTeam(this int input, Team team)
        {
            return (input & 1 << (int) team) != 0;
        }
    }
}
