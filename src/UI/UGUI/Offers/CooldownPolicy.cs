/*
 * Offer cooldown handling, with Unnown = 0 as the default.
 */
namespace UI.UGUI.Offers
{
    public enum CooldownPolicy
    {
        Unnown = 0,
        Consider = 1,
        IgnoreWithReset = 2,
    }
}
