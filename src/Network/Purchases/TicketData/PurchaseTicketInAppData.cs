/*
 * Real-money store part of a ticket: an empty ItemIdForPurchase marks it unused, PurchaseResult
 * holds receipt fields, and ItemForPurchase is looked up in catalog "5" on each read.
 */
using System;
using Newtonsoft.Json;
using SolleTia.BackEnd;
using PlayFab.ClientModels;

namespace Network.Purchases.TicketData
{
    [Serializable]
    public struct PurchaseTicketInAppData
    {
        public bool IsCompleted;
        public string ItemIdForPurchase;
        public PurchaseModule.PurchaseResult PurchaseResult;

        [JsonIgnore]
        public bool IsPurchaseItem => !string.IsNullOrEmpty(ItemIdForPurchase);

        [JsonIgnore]
        public CatalogItem ItemForPurchase => PlayFabCatalogsCtrl.GetCatalogItem("5", ItemIdForPurchase);
    }
}
