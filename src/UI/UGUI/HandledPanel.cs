/*
 * Panel ids numbered 0 to 16 without gaps. They use a separate scale from PanelType: UserPanel is
 * 0 here but 8 there.
 */
namespace UI.UGUI
{
    public enum HandledPanel
    {
        UserPanel = 0,
        Lobby = 1,
        Upgrades = 2,
        Chests = 3,
        Workshop = 4,
        Shop = 5,
        Armory = 6,
        Settings = 7,
        Statistic = 8,
        Equipment = 9,
        Roadmap = 10,
        InviteFriendsPanel = 11,
        ChatPanel = 12,
        QuestsPanel = 13,
        MatchingOverlayPanel = 14,
        OpenChestPanel = 15,
        CharacterSelection = 16,
    }
}
