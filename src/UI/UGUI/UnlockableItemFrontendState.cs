/*
 * Frontend states of an unlockable item, numbered 0 to 4, from locked by level to available to
 * buy.
 */
namespace UI.UGUI
{
    public enum UnlockableItemFrontendState
    {
        ItemLockedByLevel = 0,
        ItemLocked = 1,
        ItemUnlocking = 2,
        ItemUnlocked = 3,
        ItemAvailableToBuy = 4,
    }
}
