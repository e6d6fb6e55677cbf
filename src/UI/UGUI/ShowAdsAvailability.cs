/*
 * Whether an ad can be shown now, is unavailable, is pending, or needs more attempts.
 */
namespace UI.UGUI
{
    public enum ShowAdsAvailability
    {
        Available = 0,
        NotAvailable = 1,
        Waiting = 2,
        NeedMoreAttempts = 3,
    }
}
