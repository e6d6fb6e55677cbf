/*
 * Offers popup layouts, numbered 0 to 3, with Default as zero.
 */
namespace UI.UGUI.Offers
{
    public enum OffersPopupConfiguration
    {
        Default = 0,
        CurrencyAndContent = 1,
        RandomOneOfCyclic = 2,
        RandomOneOfCyclicAndCommon = 3,
    }
}
