/*
 * Character availability: locked until bought, locked by level, or unlocked.
 */
namespace UI.UGUI
{
    public enum CharacterState
    {
        LockedByNotBought = 0,
        LockedByLevel = 1,
        Unlocked = 2,
    }
}
