/*
 * Offer kinds that were shown, with Unknown = 0 as the default.
 */
namespace UI.UGUI.Offers
{
    public enum ShowedOfferType
    {
        Unknown = 0,
        Common = 1,
        Currency = 2,
        Content = 3,
    }
}
