namespace SolleTia.BackEnd
{
    /// <summary>
    /// Kinds of chest the player can buy; PlayFabChestsCtrl maps each to its catalog item id.
    /// </summary>
    public enum ChestType
    {
        ChestBasic,
        ChestGold,
        ChestHats,
        ChestSocial,
        ChestUpgrades,
        ChestWeaponSkins,
        Chest_All_In_Common,
        Chest_All_In_Rare,
        Chest_All_In_Epic,
    }
}
