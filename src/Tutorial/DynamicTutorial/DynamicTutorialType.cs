/*
 * Serializable tutorial identifiers spaced by ten. The explicit values fix the number each name
 * serializes to, independent of declaration order.
 */
using System;

namespace Tutorial.DynamicTutorial
{
    [Serializable]
    public enum DynamicTutorialType
    {
        ChooseFirstHeroTutorial = 0,
        OpenFirstChestTutorial = 10,
        ChooseSecondHeroTutorial = 20,
        UpgradeWeaponTutorial = 30,
        UpgradeSkillTutorial = 40,
        PassQuestsTutorial = 50,
        ChangeConsumableTutorial = 60,
        SetPerksTutorial = 70,
        WorkShopTutorial = 80,
    }
}
