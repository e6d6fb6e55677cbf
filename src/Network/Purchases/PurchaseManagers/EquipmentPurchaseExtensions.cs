/*
 * Relays the results of equipment purchases from SmartPurchasableItemManager to any number of
 * listeners. StartCoroutine starts the equipment purchase coroutine, passing
 * BuyCharacterForHardCurrencyCallback as its callback, and adds the caller to a static multicast
 * delegate. StopCoroutine stops that coroutine and removes the caller. Every result is then fanned
 * out to each listener still subscribed.
 */
using System.Collections.Generic;
using PlayFab;

namespace Network.Purchases.PurchaseManagers
{
    public static class EquipmentPurchaseExtensions
    {
        /// <summary>
        /// Static multicast delegate shared by every caller; it becomes null once the last listener
        /// is removed.
        /// </summary>
        private static System.Action<bool, List<SmartPurchasableItemManager.BuyedItem>, PlayFabError> callBacks;
        
        public static void StartCoroutine(System.Action<bool, List<SmartPurchasableItemManager.BuyedItem>, PlayFabError> callBack)
        {
            SmartPurchasableItemManager.StartPurchaseCoroutine(PurchaseTicket.TicketType.Equipment,
                BuyCharacterForHardCurrencyCallback);
            
            callBacks += callBack;
        }
        
        public static void StopCoroutine(System.Action<bool, List<SmartPurchasableItemManager.BuyedItem>, PlayFabError> callBack)
        {
            SmartPurchasableItemManager.StopPurchaseCoroutine(PurchaseTicket.TicketType.Equipment);
            
            callBacks -= callBack;
        }

        public static void BuyCharacterForHardCurrencyCallback(bool result, List<SmartPurchasableItemManager.BuyedItem> items, PlayFabError error)
        {
            // With no listeners left, the result is dropped.
            if(callBacks == null)
                return;
            
            callBacks(result, items, error);
        }
    }
}
