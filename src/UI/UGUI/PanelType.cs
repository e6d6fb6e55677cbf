/*
 * Panel identifiers numbered 0 to 28 without gaps. The numbers are not shared with HandledPanel:
 * QuestsPanel is 4 here but 13 there, and UserPanel is 8 here but 0 there. A value therefore can't
 * be cast between the two enums by meaning.
 */
namespace UI.UGUI
{
    public enum PanelType
    {
        SettingsPanel = 0,
        ArmoryPanel = 1,
        LibraryPanel = 2,
        SocialboardPanel = 3,
        QuestsPanel = 4,
        ShopPanel = 5,
        StatisticsPanel = 6,
        SpectatorPanel = 7,
        UserPanel = 8,
        MatchGamePanel = 9,
        CharacterSelectionPanel = 10,
        RedeemPanel = 11,
        UpgradesPanel = 12,
        LobbyChestPanel = 13,
        OpenChestPanel = 14,
        ChestDetailsPanel = 15,
        ChooseFriendPanel = 16,
        FriendsOverlayPanel = 17,
        ChooseChestPanel = 18,
        StartDMForestTutorialWindow = 19,
        MatchButtonsController = 20,
        DailyRewardsPanel = 21,
        StartCapturePointTutorialWindow = 22,
        StartWaterDefenseTutorialWindow = 23,
        CharactersInfoPanel = 24,
        MinerInfoPanel = 25,
        WorkshopPanel = 26,
        PremiumPopupPanel = 27,
        /// <summary>
        /// This is the highest value; a new member placed after it would take 29.
        /// </summary>
        OffersPopupPanel = 28,
    }
}
