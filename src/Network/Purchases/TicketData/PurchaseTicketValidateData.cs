using System;

namespace Network.Purchases.TicketData
{
    /// <summary>
    /// Whether PlayFab has validated the ticket's in-app receipt.
    /// </summary>
    [Serializable]
    public struct PurchaseTicketValidateData
    {
        public bool IsCompleted;
    }
}
