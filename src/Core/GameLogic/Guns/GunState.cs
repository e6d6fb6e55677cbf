/*
 * Gun states, numbered in spaced groups: idle first, then the two shot states, then reloading.
 */
namespace Core.GameLogic.Guns
{
    public enum GunState
    {
        Idle = 0,
        BeforeShot = 10,
        AfterShot = 11,
        Reloading = 20
    }
}
