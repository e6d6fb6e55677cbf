/*
 * Holds the results of a finished game in static properties so later screens can read them.
 * RegisterBonuses stores the bonus container and the level-up flag together, and the total getters
 * read through to that container. TotalDetails and TotalExperience cannot be read until
 * RegisterBonuses has been called with a non-null container.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.SessionFinisher;

namespace UI.ResultScreen
{
    public static class FinishGameInfoContainer
    {
        static FinishGameBonusesContainer bonusesContainer = null;

        public static bool LevelUp { get; private set; }
        public static FinishGameBonusesContainer Bonuses { get { return bonusesContainer; } }
        public static int TotalDetails { get { return bonusesContainer.TotalDetails; } }
        public static int TotalExperience { get { return bonusesContainer.TotalExperience; } }

        public static void RegisterBonuses(FinishGameBonusesContainer bonuses, bool levelUp)
        {
            bonusesContainer = bonuses;
            LevelUp = levelUp;
        }

        public static List<int> GuestOnlyCheckedLevels { get; set; }

        public static int ChangeNameLevel { get; set; }

        public static bool LevelUpFopShowPopup { get; set; }
    }
}
