/*
 * Decodes packed integer values into rank, win-ratio and MMR strings, and converts "full rank"
 * values into rank labels and star limits. Two encodings are used. Leaderboard-style values keep
 * the rank above 10,000,000 and other data in the lower digits. A full rank value is rank * 1000 +
 * stars. ValidateRank normalises a full rank value before RankToString reads the rank from it. The
 * star cap from GetStarsForRank sets the allowed progress for each rank.
 */
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
    public static class UIRankTools
    {
        
        /// <summary>
        /// Rank indices run from 0 to MAX_RANK; any index at or above it is shown as legendary
        /// ("L").
        /// </summary>
        public const int MAX_RANK = 25;

        /// <summary>
        /// For example, value 123456789 gives 123456789 / 10000000 = 12, which is returned as "13".
        /// A quotient of 25 or more gives "L".
        /// </summary>
        public static string DeserializeRank(int value)
        {
            var rank = value / 10000000;

            return rank >= MAX_RANK ? "L" : (rank + 1).ToString();
        }

        public static string DeserializeWinRatio(int value)
        {
            // For example, 123456789 % 10000000 = 3456789, and 3456789 / 10000 = 345.6789, which
            // becomes "345.6789%".
            return (value % 10000000 / 10000f).ToString("###.0000") + "%";
        }

        public static string DeserializeMMR(int value)
        {
            // Zero is treated as "no MMR yet" and shows the initial MMR. Any other value keeps
            // only its last six digits.
            return value == 0 ? PlayFabUserInfoCtrl.INITIAL_MMR.ToString() : (value % 1000000).ToString();
        }

        /// <summary>
        /// Returns the star cap for a rank index: 2 below rank 3 (negative ranks included), 3 for
        /// ranks 3–9, 4 for ranks 10–14.
        /// </summary>
        public static int GetStarsForRank(int rank)
        {
            if (rank >= 15)
            {
                // Rank is at least 15 here, so the clamp always yields 5.
                return Mathf.Clamp(rank, 0, 5);
            }
            else if (rank >= 10)
            {
                return 4;
            }
            else if (rank >= 3)
            {
                return 3;
            }

            return 2;
        }

        public static string RankToString(int rankFullNumber, bool shortMode = false)
        {
            // The value is clamped first, so out-of-range input still gives a valid label.
            rankFullNumber = ValidateRank(rankFullNumber);

            var rank = RankFromFullRankValue(rankFullNumber);
            if (shortMode)
            {
                return rank < MAX_RANK ? (rank + 1).ToString() : "L";
            }
            else
            {
                return rank < MAX_RANK ? Localization.Get("statistics_screen_rank_label") + " " + (rank + 1).ToString() : Localization.Get("statistics_screen_legendary_rank_label");
            }
        }

        /// <summary>
        /// Example: 26007 gives rank 26, which clamps to 25, and 7 stars, which clamp to 5, so the
        /// result is 25005. Negative input clamps to 0 because C# integer division and remainder
        /// truncate toward zero.
        /// </summary>
        public static int ValidateRank(int rankFullNumber)
        {
            var r = Mathf.Clamp(rankFullNumber / 1000, 0, MAX_RANK);
            var stars = Mathf.Clamp(rankFullNumber % 1000, 0, GetStarsForRank(r));
            var newFullRank = r * 1000 + stars;
            return newFullRank;
        }

        public static int RankFromFullRankValue(int rankFullNumber)
        {
            return rankFullNumber / 1000;
        }

        public static int RankProgressFromFullRankValue(int rankFullNumber)
        {
            return rankFullNumber % 1000;
        }

        public static int RankTierProgressFromFullRankValue(int rankFullNumber)
        {
            var rank = RankFromFullRankValue(rankFullNumber);
            // Legendary has no tier, so -1 is returned.
            if (rank >= MAX_RANK) return -1;

            // Gives the 1-based position within a block of five ranks. Rank 7 gives 8 % 5 = 3.
            // Rank 4 gives 5 % 5 = 0, which is returned as 5.
            var progress = (rank + 1) % 5;
            return progress == 0 ? 5 : progress;
        }

        /// <summary>
        /// Takes a plain rank index, not a full rank value. Each block of five ranks shares a
        /// title; for example, rank 12 with a level gives "13 " followed by the captain label.
        /// </summary>
        public static string RankFullStringRepresentation(int rank, bool withLevel = true)
        {
            var rankLevelAsString = (rank + 1) + " ";
            string rankAsString;
            if (rank >= MAX_RANK)
            {
                rankAsString = Localization.Get("rank_legendary general_label");
            }
            else if (rank >= 20)
            {
                rankAsString = Localization.Get("rank_colonel_label");
            }
            else if (rank >= 15)
            {
                rankAsString = Localization.Get("rank_major_label");
            }
            else if (rank >= 10)
            {
                rankAsString = Localization.Get("rank_captain_label");
            }
            else if (rank >= 5)
            {
                rankAsString = Localization.Get("rank_lieutenant_label");
            }
            else
            {
                rankAsString = Localization.Get("rank_sergeant_label");
            }

            if (withLevel)
            {
                // Legendary never gets the numeric prefix.
                return rank >= MAX_RANK ? rankAsString : rankLevelAsString + rankAsString;
            }
            return rankAsString;
        }

    }
}
