/*
 * Serializable tutorial identifiers numbered 0 to 7 in declaration order. Unlike
 * DynamicTutorialType, they step by one rather than ten.
 */
using System;

namespace UI.UGUI
{
    [Serializable]
    public enum TutorialType
    {
        TutorialIntro = 0,
        TutorialCapturePointSchematic = 1,
        TutorialCombat = 2,
        TutorialAbilitiesAndWeapons = 3,
        TutorialReinforcementsAndTowers = 4,
        TutorialInGameTowersReinforcements = 5,
        TutorialGameModeWaterDefenseSchematic = 6,
        TutorialCharacterUpgrade = 7,
    }
}
