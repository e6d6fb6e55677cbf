/*
 * Item-exchange part of a ticket: an empty TargetItemId marks it unused, and TargetItem is looked
 * up on each read and not serialized.
 */
using System;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using SolleTia.BackEnd;

namespace Network.Purchases.TicketData
{
    [Serializable]
    public struct PurchasableItemData
    {
        public bool IsCompleted;
        public string TargetItemId;

        [JsonIgnore]
        public CatalogItem TargetItem => PlayFabCatalogsCtrl.FindCatalogItem(TargetItemId);
        
        [JsonIgnore]
        public bool IsPurchasableItem => !string.IsNullOrEmpty(TargetItemId);
    }
}
