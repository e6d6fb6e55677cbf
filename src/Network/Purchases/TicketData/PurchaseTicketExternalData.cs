using System;

namespace Network.Purchases.TicketData
{
    /// <summary>
    /// What a purchase ticket carries for each step: the in-app purchase, its PlayFab validation,
    /// the item bought with it and the offer it belongs to (null for a plain purchase).
    /// </summary>
    [Serializable]
    public struct PurchaseTicketExternalData
    {
        public PurchaseTicketInAppData PurchaserData;
        public PurchaseTicketValidateData PlayfabValidateData;
        public PurchasableItemData PurchasableItemData;
        public PurchasableOfferData PurchasableOfferData;
    }
}
