/*
 * Keeps a price table of items the player can still buy and carries out purchase tickets aimed at
 * those items. PurchasableItemInfoContainer fills itself from gameplay items whose CustomData
 * reads currency:price and from purchasable-tagged items of catalog "5", and drops entries as
 * inventory or unlock events show them owned, clearing everything on logout.
 * PurchasableItemsManager sets a static instance in Awake that the static queries read, scans
 * tickets that have a target item every frame, and when one is ready it unlocks the item, buys it
 * for virtual currency or exchanges a paid store item through cloud script. Each request ends in
 * CompleteTicket, FaileTicket or FreeExchangeTicket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Network.Purchases.PurchaseManagers
{
    /// <summary>
    /// Price entry for one item; IAPItemId is filled only for a real-money currency when a matching
    /// store catalog item exists.
    /// </summary>
    public class PurchasableItemInfo
    {
        public string ItemId;
        public string Currency;
        public uint Price;
        public string IAPItemId;

        /// <summary>
        /// Real money with a store id shows the store's localized string, or "- $" until the
        /// purchaser is ready; otherwise the stored price is formatted, divided by 100 for real
        /// money, so 499 shows "4.99" and 50 virtual units show "50". The "##.##" format yields an
        /// empty string for a price of 0.
        /// </summary>
        public string GetPriceLocalizedString()
        {
            if (Currency.IsRealMoney() && !string.IsNullOrEmpty(IAPItemId))
            {
                return PurchaseModule.IsPurchaserReady ? PurchaseModule.GetProductLocalizedInfo(IAPItemId) : "- $";
            }

            return ((float) Price / (Currency.IsRealMoney() ? 100 : 1)).ToString("##.##");
        }
    }


    /// <summary>
    /// Keyed by item id; holding an entry means the item is offered for purchase and was not owned
    /// as of the last events handled.
    /// </summary>
    public class PurchasableItemInfoContainer : Dictionary<string, PurchasableItemInfo>
    {
        /// <summary>
        /// Subscribes six handlers, and Release removes the same six; calling Initialize twice
        /// without Release would run each handler twice per event.
        /// </summary>
        public void Initialize()
        {
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            UnlockableItemsManager.OnPlayerItemsChanged += OnPlayerItemsChanged;
            UnlockableItemsManager.OnUnlockableItemsDataFilled += OnUnlockableItemsDataFilled;
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
            PlayFabCatalogsCtrl.onUpdateCatalog += OnUpdateCatalog;
            PurchaseModule.OnInitializeCallback += OnInitializePurchaserCallback;
        }

        public void Release()
        {
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            UnlockableItemsManager.OnPlayerItemsChanged -= OnPlayerItemsChanged;
            UnlockableItemsManager.OnUnlockableItemsDataFilled -= OnUnlockableItemsDataFilled;
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;
            PlayFabCatalogsCtrl.onUpdateCatalog -= OnUpdateCatalog;
            PurchaseModule.OnInitializeCallback -= OnInitializePurchaserCallback;
        }

        /// <summary>
        /// Returns null for a null, empty or unknown id, where the dictionary indexer would throw.
        /// </summary>
        public PurchasableItemInfo GetPurchasableItemInfo(string itemId)
        {
            if (string.IsNullOrEmpty(itemId) || ContainsKey(itemId) == false) return null;
            return this[itemId];
        }

        public void TryRemovePurchasableItemInfo(string itemId)
        {
            if (itemId != null && ContainsKey(itemId))
            {
                Remove(itemId);
            }
        }


        /////////////////////////////////////////////////////////----BODY----///////////////////////////////////////////////////////// 

        private void OnLogOut()
        {
            Clear();
        }

        private void OnPlayerItemsChanged(List<PlayerUnlockItem> playerUnlockItems)
        {
            foreach (var unlockItem in playerUnlockItems)
                TryRemovePurchasableItemInfo(unlockItem.itemId);
        }

        /// <summary>
        /// Rebuilds catalog "5" entries after the purchaser initializes, so ExtractIAPIdForPrice
        /// can consult PurchaseModule.IsPurchasableItem again, then prunes items already in the
        /// inventory.
        /// </summary>
        private void OnInitializePurchaserCallback()
        {
            OnUpdateCatalog("5");
            OnUpdateInventory();
        }

        /// <summary>
        /// Inventory changes only remove entries and never add them.
        /// </summary>
        private void OnUpdateInventory()
        {
            List<ItemInstance> inventorySnapshot = PlayFabInventoryCtrl.InventorySnapshot;
            foreach (var iteminInventory in inventorySnapshot)
            {
                TryRemovePurchasableItemInfo(iteminInventory.ItemId);
            }
        }


        private void OnUnlockableItemsDataFilled(List<GameplayItemInfo> allGameplayItemInfo)
        {
            foreach (GameplayItemInfo itemInfo in allGameplayItemInfo)
            {
                TryAddPurchasableItemInfoFromBuyableCustomData(itemInfo);
            }
        }

        private void OnUpdateCatalog(string catalogName)
        {
            // Updates of any other catalog are ignored.
            if (catalogName != "5") return;
            List<CatalogItem> catalog = PlayFabCatalogsCtrl.GetCatalog(catalogName);
            foreach (var item in catalog)
            {
                TryAddPurchasableItemInfoFromCatalogItem(item);
            }
        }

        /// <summary>
        /// Only tower, base part and reinforcement items whose CustomData splits on ':' into
        /// exactly two parts, a hard currency and a uint price, are added, e.g. "X:150" with X a
        /// hard currency adds price 150 with no store id. Any other item that reaches the end,
        /// including one with a bad price or an extra part, loses its existing entry.
        /// </summary>
        private void TryAddPurchasableItemInfoFromBuyableCustomData(GameplayItemInfo itemInfo)
        {
            // A null item or empty CustomData returns without touching an existing entry.
            if (string.IsNullOrEmpty(itemInfo?.CustomData)) return;
            if (itemInfo.itemType is GameplayItemType.TowerType or GameplayItemType.BasePartType
                or GameplayItemType.ReinforcementType)
            {
                string[] strings = itemInfo.CustomData.Split(':');
                if (strings.Length == 2)
                {
                    string currency = strings[0];
                    if (currency != null && currency.IsHardCurrency() && uint.TryParse(strings[1], out uint price))
                    {
                        AddPurchasableItemInfo(itemInfo.itemId, currency, price, null);
                        return;
                    }
                }
            }

            TryRemovePurchasableItemInfo(itemInfo.itemId);
        }

        /// <summary>
        /// A catalog item is added when it has the purchasable tag, is missing from the inventory
        /// and has at least one virtual-currency price; the first key enumerated from
        /// VirtualCurrencyPrices becomes its currency. Otherwise its entry is removed.
        /// </summary>
        private void TryAddPurchasableItemInfoFromCatalogItem(CatalogItem catalogItem)
        {
            // A null item or item id returns without touching an existing entry.
            if (catalogItem?.ItemId == null) return;
            if (IsPurchasableItem(catalogItem) && PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId) == null &&
                catalogItem.VirtualCurrencyPrices != null && catalogItem.VirtualCurrencyPrices.Count > 0)
            {
                List<string> currencies = new List<string>(catalogItem.VirtualCurrencyPrices.Keys);
                var currency = currencies[0];
                var price = catalogItem.VirtualCurrencyPrices[currency];
                string inapClass = GetInapItemClassForItem(catalogItem);
                AddPurchasableItemInfo(catalogItem.ItemId, currency, price, inapClass);
            }
            else
            {
                TryRemovePurchasableItemInfo(catalogItem.ItemId);
            }
        }

        /// <summary>
        /// Replaces any existing entry; the store id is resolved now, against the catalog as it is
        /// loaded at this moment.
        /// </summary>
        private void AddPurchasableItemInfo(string itemId, string currency, uint price, string inapClass)
        {
            var itemInfo = new PurchasableItemInfo
            {
                ItemId = itemId,
                Currency = currency,
                Price = price,
                IAPItemId = ExtractIAPIdForPrice(inapClass, currency, price)
            };
            if (ContainsKey(itemId))
            {
                this[itemId] = itemInfo;
            }
            else
            {
                Add(itemId, itemInfo);
            }
        }

        /// <summary>
        /// Non-real-money currencies return null at once. Otherwise it returns the first catalog
        /// item with the same ItemClass that PurchaseModule accepts and whose "RM" price equals the
        /// given price, e.g. class "buyable-item" and price 299 match the first such item priced
        /// 299 under "RM", or null if none does.
        /// </summary>
        private string ExtractIAPIdForPrice(string inapClass, string currency, uint realMoneyPrice,
            string catalogName = "5")
        {
            if (currency == null || !currency.IsRealMoney()) return null;

            List<CatalogItem> catalog = PlayFabCatalogsCtrl.GetCatalog(catalogName);

            foreach (CatalogItem catalogItem in catalog)
            {
                if (catalogItem.ItemClass == inapClass && PurchaseModule.IsPurchasableItem(catalogItem.ItemId) &&
                    realMoneyPrice == ExtractRealMoneyPrice(catalogItem))
                    return catalogItem.ItemId;
            }

            return null;
        }

        /// <summary>
        /// Reads "inapClass" from the item's JSON CustomData and falls back to "buyable-item" when
        /// CustomData is null or lacks the key; a non-string value gives null.
        /// </summary>
        private string GetInapItemClassForItem(CatalogItem catalogItem)
        {
            if (catalogItem?.CustomData != null)
            {
                JsonObject customData =
                    PlayFabSimpleJson.DeserializeObject<JsonObject>(catalogItem.CustomData);
                if (customData.ContainsKey("inapClass"))
                    return customData["inapClass"] as string;
            }

            return "buyable-item";
        }

        /// <summary>
        /// Returns 0 when the item has no "RM" price.
        /// </summary>
        private uint ExtractRealMoneyPrice(CatalogItem catalogItem)
        {
            if (catalogItem.VirtualCurrencyPrices != null && catalogItem.VirtualCurrencyPrices.Count > 0 &&
                catalogItem.VirtualCurrencyPrices.ContainsKey("RM"))
                return catalogItem.VirtualCurrencyPrices["RM"];
            return 0;
        }

        private bool IsPurchasableItem(CatalogItem catalogItem)
        {
            var tags = catalogItem.Tags;
            foreach (var tag in tags)
            {
                if (tag == "purchasable")
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// The static members go through the instance set in Awake, so they need an awakened component.
    /// </summary>
    public class PurchasableItemsManager : MonoBehaviour
    {
        /// <summary>
        /// Raised with true and the target item id on completion and false on failure;
        /// FreeExchangeTicket raises nothing.
        /// </summary>
        public static event Action<bool, String> BuyCallBack;

        static private PurchasableItemsManager instance;
        private readonly PurchasableItemInfoContainer purchasableItems = new PurchasableItemInfoContainer();

        /// <summary>
        /// Tickets are fetched and started only while owned by Free or by PurchasableItemExchange.
        /// </summary>
        private readonly PurchaseTicket.ProcessOwner[] myProcessOwners =
        {
            PurchaseTicket.ProcessOwner.Free,
            PurchaseTicket.ProcessOwner.PurchasableItemExchange
        };

        public static bool IsPurchasableItem(string itemId)
        {
            return instance.purchasableItems.ContainsKey(itemId);
        }
        /// <summary>
        /// Catalog items are checked against the PlayFab inventory; any other id is answered by
        /// UnlockableItemsManager.
        /// </summary>
        public static bool PlayerHasItem(string itemId)
        {
            var catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(itemId);
            if (catalogItem != null)
            {
                return PlayFabInventoryCtrl.GetItemById(itemId) != null;
            }
            else
            {
                return UnlockableItemsManager.PlayerHasItem(itemId);
            }
        }

        public static bool IsRealMoneyBuyableItem(string itemId)
        {
            return IsPurchasableItem(itemId) && instance.purchasableItems[itemId].Currency.IsRealMoney();
        }

        public static PurchasableItemInfo GetPurchasableItemInfo(string itemId)
        {
            return instance.purchasableItems.GetPurchasableItemInfo(itemId);
        }

        public static string GetLocalizedPrice(string itemId)
        {
            if (IsPurchasableItem(itemId))
                return instance.purchasableItems[itemId].GetPriceLocalizedString();
            return string.Empty;
        }

        [UsedImplicitly]
        private void Update()
        {
            UpdateLoop();
        }

        private HashSet<string> ticketsInProgress = new HashSet<string>();

        /// <summary>
        /// Runs every frame; tickets without a TargetItemId belong to other flows and are skipped.
        /// </summary>
        void UpdateLoop()
        {
            if (PurchaseTicketsContainer.HasTickets() == false) return;

            List<PurchaseTicket> tickets = PurchaseTicketsContainer.GeTickets(myProcessOwners);

            foreach (var ticket in tickets)
            {
                if (string.IsNullOrEmpty(ticket.ExternalData.PurchasableItemData.TargetItemId))
                    continue;

                if (TicketReadyForExhange(ticket) == false) continue;

                StartExchange(ticket);
            }
        }

        /// <summary>
        /// A ticket is ready when one of the two owners holds it, its item stage is not completed,
        /// any store purchase it carries has finished both the purchaser and PlayFab validation
        /// stages, and no request for it is outstanding. A ticket freed by FreeExchangeTicket
        /// passes again and is retried on a later frame.
        /// </summary>
        bool TicketReadyForExhange(PurchaseTicket ticket)
        {
            if (myProcessOwners.Contains(ticket.CurrentOwner) == false)
                return false;

            if (ticket.ExternalData.PurchasableItemData.IsCompleted)
                return false;

            if (ticket.ExternalData.PurchaserData.IsPurchaseItem)
            {
                if (ticket.ExternalData.PurchaserData.IsCompleted == false)
                    return false;
                if (ticket.ExternalData.PlayfabValidateData.IsCompleted == false)
                    return false;
            }

            if (ticketsInProgress.Contains(ticket.TicketId)) return false;

            return true;
        }


        /// <summary>
        /// Claims the ticket and marks it in progress before any request. Ids missing from the
        /// catalog go through UnlockableItemsManager, catalog items priced in real money are
        /// exchanged through cloud script, and the rest are bought with virtual currency.
        /// </summary>
        void StartExchange(PurchaseTicket ticket)
        {
            ticket.ExternalData.PurchasableItemData.IsCompleted = false;
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.PurchasableItemExchange;
            PurchaseTicketsContainer.UpdateTicket(ticket);
            ticketsInProgress.Add(ticket.TicketId);

            var catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(ticket.ExternalData.PurchasableItemData.TargetItemId);
            if (catalogItem == null)
            {
                UnlockItem(ticket);
            }
            else
            {
                if (IsRealMoneyBuyableItem(ticket.ExternalData.PurchasableItemData.TargetItemId))
                {
                    ExchangeItem(ticket);
                }
                else
                {
                    BuyItemForVirtualCurrency(ticket);
                }
            }
        }

        /// <summary>
        /// The price comes from the container entry; if the balance is short, the funds window is
        /// shown and the ticket fails without a request.
        /// </summary>
        void UnlockItem(PurchaseTicket ticket)
        {
            var purchasableItemInfo =
                purchasableItems.GetPurchasableItemInfo(ticket.ExternalData.PurchasableItemData.TargetItemId);
            if (PlayerHasMoney((int) purchasableItemInfo.Price, purchasableItemInfo.Currency) == false)
            {
                FaileTicket(ticket);
            }
            else
            {
                Action<bool, string> callback = (result, unlockedItemId) =>
                {
                    if (result)
                    {
                        CompleteTicket(ticket);
                    }
                    else
                    {
                        FaileTicket(ticket);
                    }
                };
                UnlockableItemsManager.PayForUnlockItemWithId(ticket.ExternalData.PurchasableItemData.TargetItemId,
                    callback, (int) purchasableItemInfo.Price);
            }
        }

        /// <summary>
        /// Checks the balance the same way as UnlockItem, then buys the catalog item through
        /// PlayFabPurchaseCtrl.
        /// </summary>
        void BuyItemForVirtualCurrency(PurchaseTicket ticket)
        {
            var purchasableItemInfo =
                purchasableItems.GetPurchasableItemInfo(ticket.ExternalData.PurchasableItemData.TargetItemId);
            var catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(ticket.ExternalData.PurchasableItemData.TargetItemId);
            if (PlayerHasMoney((int) purchasableItemInfo.Price, purchasableItemInfo.Currency) == false)
            {
                FaileTicket(ticket);
            }
            else
            {
                PlayFabPurchaseCtrl.PurchaseCallBack callback =
                    (result, itemInstances, error) =>
                    {
                        if (result)
                        {
                            CompleteTicket(ticket);
                        }
                        else
                        {
                            FaileTicket(ticket);
                        }
                    };
                PlayFabPurchaseCtrl.PurchaseItem(catalogItem, callback);
            }
        }

        /// <summary>
        /// Calls the cloud function with the bought store item as itemIDIn and the target as
        /// itemIDOut, pinned to a fixed script revision.
        /// </summary>
        void ExchangeItem(PurchaseTicket ticket)
        {
            string itemForExchangeID = ticket.ExternalData.PurchaserData.ItemIdForPurchase;
            string targetItemID = ticket.ExternalData.PurchasableItemData.TargetItemId;
            ExecuteCloudScriptRequest cloudScriptRequest = new ExecuteCloudScriptRequest
            {
                FunctionName = "grantBoughtItem",
                FunctionParameter = new {itemIDIn = itemForExchangeID, itemIDOut = targetItemID},
                SpecificRevision = 782,
            };

            // Only status "OK" completes the ticket, after asking for an inventory refresh;
            // "ERROR" logs messageValue, and any other status, a null result or a parsing
            // exception falls through to FaileTicket.
            Action<ExecuteCloudScriptResult> onSuccess = result =>
            {
                try
                {
                    if (result.FunctionResult != null)
                    {
                        var jsonObject = result.FunctionResult as JsonObject;
                        var status = jsonObject?["status"] as string;

                        if (status == "OK")
                        {
                            PlayFabInventoryCtrl.UpdateInventory();
                            CompleteTicket(ticket);
                            return;
                        }

                        if (status == "ERROR")
                        {
                            Debug.LogError("PurchasableItemsManager error: " + jsonObject?["messageValue"]);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("PurchasableItemsManager error parse: " + result?.FunctionResult + " || " + e);
                }

                FaileTicket(ticket);
            };


            // A request error only frees the ticket without marking an error, so the exchange is
            // tried again on a later frame.
            Action<PlayFabError> onFaile = error =>
            {
                Debug.LogError("PurchasableItemsManager PlayFabError: " + error?.GenerateErrorReport());
                FreeExchangeTicket(ticket);
            };

            PlayFabClientAPI.ExecuteCloudScript(cloudScriptRequest, onSuccess, onFaile);
        }

        /// <summary>
        /// Removes the item from the price table so it is no longer offered, then reports success
        /// with the target id.
        /// </summary>
        void CompleteTicket(PurchaseTicket ticket)
        {
            ticketsInProgress.Remove(ticket.TicketId);
            ticket.ExternalData.PurchasableItemData.IsCompleted = true;
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.Free;
            PurchaseTicketsContainer.UpdateTicket(ticket);

            purchasableItems.TryRemovePurchasableItemInfo(ticket.ExternalData.PurchasableItemData.TargetItemId);
            BuyCallBack?.Invoke(true, ticket.ExternalData.PurchasableItemData.TargetItemId ?? string.Empty);
        }


        void FreeExchangeTicket(PurchaseTicket ticket)
        {
            ticketsInProgress.Remove(ticket.TicketId);
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.Free;
            PurchaseTicketsContainer.UpdateTicket(ticket);
        }

        /// <summary>
        /// FreeWithError puts the ticket outside this manager's owner filter, so it is not retried
        /// here.
        /// </summary>
        void FaileTicket(PurchaseTicket ticket)
        {
            ticketsInProgress.Remove(ticket.TicketId);
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.FreeWithError;
            PurchaseTicketsContainer.UpdateTicket(ticket);
            BuyCallBack?.Invoke(false, ticket.ExternalData.PurchasableItemData.TargetItemId ?? string.Empty);
        }

        [UsedImplicitly]
        private void Awake()
        {
            // A later instance's Awake replaces this reference.
            instance = this;
            purchasableItems.Initialize();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            purchasableItems.Release();
        }

        /// <summary>
        /// On a short balance the funds window receives the negative difference, e.g. balance 120
        /// and price 200 pass -80.
        /// </summary>
        private bool PlayerHasMoney(int price, string currency)
        {
            if (price > PlayFabUserInfoCtrl.GetCurrency(currency))
            {
                NotificationViewManager.ShowInsufficientFundsWindow(
                    PlayFabUserInfoCtrl.GetCurrency(currency) - price, InsufficientFundsWindowType.Money);
                return false;
            }

            return true;
        }
    }
}
