/*
 * Holds an offer's UI info and the stage its purchase has reached, from New through in-app,
 * exchange or virtual-currency waits to Completed.
 */
using System;
using SolleTia.BackEnd;
using UI.UGUI.Offers;

namespace Network.Purchases.TicketData
{
    [Serializable]
    public class PurchasableOfferData
    {
        public ManagerState State;
        public OfferUIInfo OfferInfo;

        [Serializable]
        public enum ManagerState
        {
            New = 0,
            
            WaitingInapPurchase = 10,
            WaitingInapExchange = 20,
            WaitingVirtualCurencyPurchase = 30,
            
            Completed = 50
        }
    }
}
