/*
 * Forwards purchase events to GA_Wrapper. The receipt variant adds the Google Play store label,
 * the receipt and the signature, while NewEvent sends only the currency, amount and item details.
 */
namespace GameAnalyticsSDK.Events
{
	using GameAnalyticsSDK.Wrapper;

public static class GA_Business
{
    public static void NewEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, 
                                          string receipt, string signature)
    {
        GA_Wrapper.AddBusinessEventWithReceipt(currency, amount, itemType, itemId, cartType, receipt, "google_play", 
                                               signature);
    }
    
    public static void NewEvent(string currency, int amount, string itemType, string itemId, string cartType)
    {
        GA_Wrapper.AddBusinessEvent(currency, amount, itemType, itemId, cartType);
    }
}
}
