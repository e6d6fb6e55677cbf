/*
 * Holds CPRoomOpenTime and a string-keyed map of integer match type levels.
 */
using System.Collections.Generic;

namespace Core.PlayFab.Structures
{
    public class GameOptions
    {
        public int CPRoomOpenTime;
        public Dictionary<string, int> MatchTypesLevels;
    }
}
