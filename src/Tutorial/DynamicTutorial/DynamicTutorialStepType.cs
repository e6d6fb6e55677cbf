/*
 * Tutorial step identifiers, grouped by screen in hundreds, with tens for the steps inside a
 * screen. The groups are 100 and 200 for characters, 300s for consumables, 400s for the workshop,
 * 500s for quests, 600s for weapons, 700s for abilities, 800s for chests and 900s for perks. None
 * = 0 is the default.
 */
using JetBrains.Annotations;

namespace Tutorial.DynamicTutorial
{
    public enum DynamicTutorialStepType
    {
        None = 0,
        SelectFirstCharacter = 100,
        SelectSecondCharacter = 200,
        /// <summary>
        /// UsedImplicitly only tells JetBrains code analysis not to report this member as unused;
        /// it changes nothing at run time.
        /// </summary>
        [UsedImplicitly]
        SelectConsumablesWindow = 300,
        SelectAnyConsumable = 310,
        SwitchConsumable = 320,
        PressBackOnConsumables = 330,
        SelectWorkshopButton = 400,
        SetWorkshopItem = 410,
        SpeedUpWorkshopItem = 420,
        SelectQuestsWindow = 500,
        ReadNewQuestInfo = 510,
        ReadReplaceQuestInfo = 520,
        SelectEquipmentForWeaponsUpgrade = 600,
        PressUpgradeOnWeapons = 610,
        AcceptWeaponUpgrade = 620,
        FreeSpeedUpWeapon = 630,
        PressBackOnWeapons = 640,
        SelectEquipmentForAbilitiesUpgrade = 700,
        PressUpgradeOnAbilities = 710,
        AcceptAbilitiesUpgrade = 720,
        FreeSpeedUpAbilities = 730,
        PressBackAbilities = 740,
        SelectChestWindow = 800,
        ClickOnFreeChestButton = 810,
        ClickOnBuyChestButton = 820,
        ConfirmBuyFreeChestButton = 830,
        ConfirmReturnForChestRewards = 840,
        [UsedImplicitly]
        ReturnBackFromChestsButton = 850,
        OpenPerksWindow = 900,
        SelectPerk = 910,
        SetPerk = 920,
        ClosePerkWindow = 930,
    }
}
