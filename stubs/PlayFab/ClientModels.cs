// Stand-in for the PlayFab client SDK (PlayFab.ClientModels): the request and result models the game uses.
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    // ---- shared data ----

    /// <summary>
    /// Who may read a user data record.
    /// </summary>
    public enum UserDataPermission
    {
        Private,
        Public
    }

    /// <summary>
    /// One user data value.
    /// </summary>
    public class UserDataRecord
    {
        public string Value;
        public UserDataPermission? Permission;
    }

    /// <summary>
    /// Container of string tags, used by tag filters.
    /// </summary>
    public class Container_Dictionary_String_String
    {
        public Dictionary<string, string> Data;
    }

    /// <summary>
    /// Tag filter: a game matches when it holds every tag of one Includes entry.
    /// </summary>
    public class CollectionFilter
    {
        public List<Container_Dictionary_String_String> Includes;
    }

    /// <summary>
    /// Server regions.
    /// </summary>
    public enum Region
    {
        USCentral,
        USEast,
    }

    /// <summary>
    /// Continents of a player location.
    /// </summary>
    public enum ContinentCode
    {
        AF,
        EU,
    }

    /// <summary>
    /// Countries of a player location; the stand-in knows no player's location, so it names none.
    /// </summary>
    public enum CountryCode
    {
    }

    /// <summary>
    /// A player location.
    /// </summary>
    public class LocationModel
    {
        public ContinentCode? ContinentCode;
        public CountryCode? CountryCode;
    }

    /// <summary>
    /// Public profile of a player.
    /// </summary>
    public class PlayerProfileModel
    {
        public string PlayerId;
        public string TitleId;
        public string DisplayName;
        public DateTime? Created;
        public List<LocationModel> Locations;
    }

    /// <summary>
    /// Which profile parts to send.
    /// </summary>
    public class PlayerProfileViewConstraints
    {
        public bool ShowLocations;
    }

    // ---- catalog and inventory ----

    /// <summary>
    /// Consumable part of a catalog item.
    /// </summary>
    public class CatalogItemConsumableInfo
    {
        public uint? UsageCount;
        public uint? UsagePeriod;
    }

    /// <summary>
    /// Container part of a catalog item: what unlocking it grants.
    /// </summary>
    public class CatalogItemContainerInfo
    {
        public string KeyItemId;
        public List<string> ItemContents;
        public Dictionary<string, uint> VirtualCurrencyContents;
    }

    /// <summary>
    /// Bundle part of a catalog item: what buying it grants besides itself.
    /// </summary>
    public class CatalogItemBundleInfo
    {
        public List<string> BundledItems;
        public List<string> BundledResultTables;
        public Dictionary<string, uint> BundledVirtualCurrencies;
    }

    /// <summary>
    /// An item of the title's catalog.
    /// </summary>
    public class CatalogItem
    {
        public string ItemId;
        public string ItemClass;
        public string CatalogVersion;
        public string DisplayName;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public Dictionary<string, uint> RealCurrencyPrices;
        public List<string> Tags;
        public string CustomData;
        public CatalogItemConsumableInfo Consumable;
        public CatalogItemContainerInfo Container;
        public CatalogItemBundleInfo Bundle;
        public bool IsStackable;
    }

    /// <summary>
    /// An item a player owns.
    /// </summary>
    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
        public string ItemClass;
        public DateTime? PurchaseDate;
        public DateTime? Expiration;
        public int? RemainingUses;
        public int? UsesIncrementedBy;
        public string CatalogVersion;
        public string DisplayName;
        public List<string> BundleContents;
        public Dictionary<string, string> CustomData;
    }

    /// <summary>
    /// Parameters of a GetCatalogItems call.
    /// </summary>
    public class GetCatalogItemsRequest : PlayFabRequestCommon
    {
        public string CatalogVersion;
    }

    /// <summary>
    /// Answer of a GetCatalogItems call.
    /// </summary>
    public class GetCatalogItemsResult : PlayFabResultCommon
    {
        public List<CatalogItem> Catalog;
    }

    /// <summary>
    /// Parameters of a GetUserInventory call.
    /// </summary>
    public class GetUserInventoryRequest : PlayFabRequestCommon
    {
    }

    /// <summary>
    /// Answer of a GetUserInventory call.
    /// </summary>
    public class GetUserInventoryResult : PlayFabResultCommon
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
    }

    /// <summary>
    /// Parameters of a PurchaseItem call.
    /// </summary>
    public class PurchaseItemRequest : PlayFabRequestCommon
    {
        public string ItemId;
        public string VirtualCurrency;
        public int Price;
        public string CatalogVersion;
    }

    /// <summary>
    /// Answer of a PurchaseItem call.
    /// </summary>
    public class PurchaseItemResult : PlayFabResultCommon
    {
        public List<ItemInstance> Items;
    }

    /// <summary>
    /// Parameters of a ConsumeItem call.
    /// </summary>
    public class ConsumeItemRequest : PlayFabRequestCommon
    {
        public string ItemInstanceId;
        public int ConsumeCount;
    }

    /// <summary>
    /// Answer of a ConsumeItem call.
    /// </summary>
    public class ConsumeItemResult : PlayFabResultCommon
    {
        public string ItemInstanceId;
        public int RemainingUses;
    }

    /// <summary>
    /// Parameters of a UnlockContainerInstance call.
    /// </summary>
    public class UnlockContainerInstanceRequest : PlayFabRequestCommon
    {
        public string ContainerItemInstanceId;
        public string CatalogVersion;
    }

    /// <summary>
    /// Answer of a UnlockContainerItem call.
    /// </summary>
    public class UnlockContainerItemResult : PlayFabResultCommon
    {
        public List<ItemInstance> GrantedItems;
        public Dictionary<string, uint> VirtualCurrency;
    }

    /// <summary>
    /// Parameters of a RedeemCoupon call.
    /// </summary>
    public class RedeemCouponRequest : PlayFabRequestCommon
    {
        public string CouponCode;
        public string CatalogVersion;
    }

    /// <summary>
    /// Answer of a RedeemCoupon call.
    /// </summary>
    public class RedeemCouponResult : PlayFabResultCommon
    {
        public List<ItemInstance> GrantedItems;
    }

    // ---- receipts ----

    /// <summary>
    /// Parameters of a ValidateGooglePlayPurchase call.
    /// </summary>
    public class ValidateGooglePlayPurchaseRequest : PlayFabRequestCommon
    {
        public string ReceiptJson;
        public string Signature;
        public string CurrencyCode;
        public uint? PurchasePrice;
    }

    /// <summary>
    /// Answer of a ValidateGooglePlayPurchase call.
    /// </summary>
    public class ValidateGooglePlayPurchaseResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Parameters of a ValidateIOSReceipt call.
    /// </summary>
    public class ValidateIOSReceiptRequest : PlayFabRequestCommon
    {
        public string ReceiptData;
        public string CurrencyCode;
        public int PurchasePrice;
    }

    /// <summary>
    /// Answer of a ValidateIOSReceipt call.
    /// </summary>
    public class ValidateIOSReceiptResult : PlayFabResultCommon
    {
    }
}
