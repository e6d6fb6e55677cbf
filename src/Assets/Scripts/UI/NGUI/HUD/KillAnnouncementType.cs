/*
 * Kinds of kill announcement shown on the HUD, with Undefined last.
 */
namespace Assets.Scripts.UI.NGUI.HUD
{
    public enum KillAnnouncementType
    {
        DoubleKill = 0,
        Unstoppable = 1,
        Undefined = 2,
    }
}
