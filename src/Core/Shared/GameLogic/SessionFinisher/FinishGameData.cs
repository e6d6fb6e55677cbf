/*
 * Plain record of one player's match result. SessionFinisherController builds it from the network
 * stream and matches it to the current user by UniqueId.
 */
using System.Collections.Generic;

namespace Core.Shared.GameLogic.SessionFinisher
{
    public class FinishGameData
    {
        public short UniqueId;
        public int PreviousRank;
        public int NewRank;
        public int WinStreak;
        public int ChipsExpCount;
        public int PreviousMMRPosition;
        /// <summary>
        /// Keys are treated as granted levels by GetGrantedLevels, and each value holds the item
        /// ids for that level.
        /// </summary>
        public Dictionary<int, string[]> GrantedItems;
        public string[] AdditionalItems;
        public bool LevelUp;
        public FinishGameBonusesContainer FinishGameBonuses;
        public bool IsRankedGame;
        /// <summary>
        /// The chipsCount argument is stored as ChipsExpCount; fields are assigned as given, with
        /// no copying or null checks.
        /// </summary>
        public FinishGameData(short uniqueId, int previousRank, int newRank, int winStreak, int chipsCount, int previousMMRPosition, Dictionary<int, string[]> grantedItems, string[] additionalItems, bool levelUp, FinishGameBonusesContainer finishGameBonuses, bool isRankedGame)
        {
            UniqueId = uniqueId;
            PreviousRank = previousRank;
            NewRank = newRank;
            WinStreak = winStreak;
            ChipsExpCount = chipsCount;
            PreviousMMRPosition = previousMMRPosition;
            GrantedItems = grantedItems;
            LevelUp = levelUp;
            FinishGameBonuses = finishGameBonuses;
            IsRankedGame = isRankedGame;
            AdditionalItems = additionalItems;
        }
    }
}
