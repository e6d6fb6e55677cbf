/*
 * Client-side purchase and sale operations against PlayFab, plus price calculations read from
 * locally cached catalog items. GetPurchaseInfo turns an item instance, an id or a catalog item
 * into a PurchaseInfo, following a redirect in the item's CustomData when one is present. The
 * public PurchaseItem overloads reduce to one protected method that calls the PlayFab purchase
 * API. PurchaseCollectableItem, SellItem and SellExcessParts go through named cloud scripts
 * instead. Successful purchases report currency metrics and refresh user info and inventory,
 * delivering the caller's callback after the inventory refresh; successful excess-part sales
 * instead lower RemainingUses on the cached item instances directly.
 */
using Core.Metrica;
using SolleTia.BackEnd.Inventory;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System.Collections.Generic;
using System;
using UI.UGUI;
using UnityEngine;
using Debug = Core.Debug;

namespace SolleTia.BackEnd
{
    public class PlayFabPurchaseCtrl
    {
        #region constants

        public const int GUN_SELL_RETURN = 50;
        public const int GUN_CRAFT_PRICE = 200;

        /// <summary>
        /// CustomData keys for a PurchaseInfo object whose ItemID names another catalog item to
        /// price and buy in place of this one.
        /// </summary>
        protected const string DATA_CODE_PURCHASE_INFO = "PurchaseInfo";
        protected const string DATA_CODE_PURCHASE_INFO_PURCHASE_AS = "purchaseAs";
        protected const string DATA_CODE_PURCHASE_INFO_ITEM_ID = "ItemID";

        /// <summary>
        /// CustomData keys that, when both are present, override the currency and amount that
        /// GetSellPrice returns.
        /// </summary>
        protected const string CUSTOM_DATA_CODE_SELL_AMOUNT = "SellAmount";
        protected const string CUSTOM_DATA_CODE_SELL_CURRENCY = "SellCurrency";

        #endregion constants 


        /// <summary>
        /// Currency, price and count for buying a catalog item; the default value serves as the
        /// "nothing found" result on every lookup failure.
        /// </summary>
        public struct PurchaseInfo
        {
            public string itemId; 
            public string catalog; 
            public string virtualCurrency;
            public uint price; 
            public uint count;

            /// <summary>
            /// Counts as empty when the item id or the currency is missing; price and count are not
            /// checked, so a zero price is still non-empty.
            /// </summary>
            public bool IsEmpty { get { return String.IsNullOrEmpty(itemId) || String.IsNullOrEmpty(virtualCurrency);  } }
        }


        #region runtime_support_methods_and_fields

        #region methods
        public static PurchaseInfo GetPurchaseInfo(ItemInstance itemInstance)
        {

            // A null instance yields an empty PurchaseInfo, which PurchaseItem turns into an
            // immediate failed callback.
            if (itemInstance == null)
                return new PurchaseInfo();

            return GetPurchaseInfo(itemInstance.ItemId, itemInstance.CatalogVersion);
        }

        public static PurchaseInfo GetPurchaseInfo(string itemId, string catalogId  = "")
        {
            // Without a catalog id, the item is looked up by id alone through the other
            // FindCatalogItem overload.
            var ctItem = String.IsNullOrEmpty(catalogId) ? PlayFabCatalogsCtrl.FindCatalogItem(itemId) : PlayFabCatalogsCtrl.FindCatalogItem(itemId, catalogId);

            return GetPurchaseInfo(ctItem);
        }

        public static PurchaseInfo GetPurchaseInfo(CatalogItem ctItem)
        {
            if (ctItem == null)
                return new PurchaseInfo();

            // A CustomData redirect takes precedence over the item's own prices.
            var result = GetCustomPurchaseInfo(ctItem);

            if (!result.IsEmpty)
                return result;

            result = new PurchaseInfo();

            result.itemId = ctItem.ItemId;
            result.catalog = ctItem.CatalogVersion;

            // The price comes from GetSellPrice: the CustomData SellCurrency/SellAmount pair if
            // both keys exist, otherwise the first VirtualCurrencyPrices entry, otherwise a zero
            // amount.
            var sellPrice = GetSellPrice(ctItem); 

            result.virtualCurrency = sellPrice.Key;
            result.price = sellPrice.Value;

            uint itemCount = 0;

            // Uses the consumable usage count; otherwise, for a bundle, counts bundled item
            // entries plus result-table entries. Example: a bundle with two items and one table
            // gives 3.
            if (ctItem.Consumable != null && ctItem.Consumable.UsageCount.HasValue)
                itemCount = ctItem.Consumable.UsageCount.Value;
            else if (ctItem.Bundle != null) {
                if (ctItem.Bundle.BundledItems != null)
                {
                    foreach (String bundleItemId in ctItem.Bundle.BundledItems)
                        itemCount++;
                }

                if (ctItem.Bundle.BundledResultTables != null)
                {
                    foreach (String resultItemId in ctItem.Bundle.BundledResultTables)
                        itemCount++;
                }
            }

            // Items with neither source, or with a count of zero, are reported as a single unit.
            result.count = itemCount > 0 ? itemCount : 1;

            return result;
        }

        protected static PurchaseInfo GetCustomPurchaseInfo(CatalogItem ctItem)
        {
            if (ctItem == null)
                return new PurchaseInfo();

            try
            {
                // Reads CustomData.PurchaseInfo.ItemID; the referenced id is resolved by id alone,
                // without this item's catalog version.
                object purchaseInfo = PlayFabUtilities.FindJsonObject(ctItem.CustomData, DATA_CODE_PURCHASE_INFO);

                if (purchaseInfo != null)
                {
                    object refItemID = PlayFabUtilities.FindJsonObject(purchaseInfo, DATA_CODE_PURCHASE_INFO_ITEM_ID);
                    if (refItemID != null && refItemID is string)
                        return GetPurchaseInfo(refItemID as string);
                }
            }
            catch (Exception e)
            {
                // Parse errors are logged and treated as having no redirect.
                Core.Debug.LogErrorPlayFab(e);
            }

            return new PurchaseInfo();
        }
        #endregion methods


        #region callback_workflow
        /// <summary>
        /// items holds the granted instances when they are known; error is set only by API failures
        /// in PurchaseItem.
        /// </summary>
        public delegate void PurchaseCallBack(bool result, List<ItemInstance> items = null, PlayFabError error = null);
        public delegate void SellCallBack(bool result, string itemInstanceId);
        #endregion callback_workflow


        #region static_workflow

        /// <summary>
        /// Purchases collectable items.
        /// </summary>
        /// <param name="itemId">Item identifier.</param>
        /// <param name="catalogVersion">Catalog version.</param>
        /// <param name="virtualCurrency">Virtual currency key.</param>
        /// <param name="price">Price.</param>
        /// <param name="callBack">Call back.</param>
        public static void PurchaseCollectableItem(
            string itemId, string catalogVersion, string virtualCurrency, int price, PurchaseCallBack callBack)
        {
            // Success is reported only after the inventory refresh, with no item list, so the
            // caller sees the updated inventory.
            Action<bool> inventoryUpdateCallBack = (bool result) => { if (callBack != null) callBack(result, null, null); };

            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "buyItem",
                FunctionParameter = new { ItemId = itemId,
                    CatalogVersion = catalogVersion }
            };

            Action<ExecuteCloudScriptResult> onResult = (ExecuteCloudScriptResult result) =>
            {
                try
                {
                    // A missing or non-object FunctionResult throws in this block, and the catch
                    // turns it into a failure callback.
                    JsonObject jsonResult = result.FunctionResult as JsonObject;
                    string status = jsonResult["status"] as string;

                    // Only the status "OK" counts as a purchase; any other status falls through to
                    // callBack(false).
                    if (status == "OK")
                    {
                        OnPurchaseSuccess(itemId, catalogVersion, virtualCurrency, price);

                        PlayFabUserInfoCtrl.UpdateUserInfo(); 
                        PlayFabInventoryCtrl.UpdateInventory(inventoryUpdateCallBack);

                        Debug.LogPlayFab("PurchaseCollectableItem return value: " + result.FunctionResult);

                        StatisticCtrl.AddPurchaseEvent(itemId);
                        // Returning here skips the failure callback below; success is reported
                        // later by inventoryUpdateCallBack.
                        return;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogErrorPlayFab("PurchaseCollectableItem ERROR: " + e);
                }

                if (callBack != null) 
                    callBack(false);
            };

            Action<PlayFabError> onError = (PlayFabError error) =>
            {
                if (callBack != null) 
                    callBack(false);

                // The caller's failure callback runs before the shared error handler.
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onResult, onError);
        }


        /// <summary>
        /// Purchases item.
        /// </summary>
        /// <param name="purchaseInfo">Purchase info.</param>
        /// <param name="callBack">Call back.</param>
        public static void PurchaseItem(PurchaseInfo purchaseInfo, PurchaseCallBack callBack)
        {
            // Empty info fails at once without a network call; the caller receives an empty list
            // and no error.
            if (purchaseInfo.IsEmpty)
            {
                if (callBack != null) 
                    callBack(false, new List<ItemInstance>(), null);
            }
            else
                PurchaseItem(
                    purchaseInfo.itemId,
                    purchaseInfo.catalog,
                    purchaseInfo.virtualCurrency,
                    (int)purchaseInfo.price,
                    callBack);
        }

        /// <summary>
        /// Purchases item.
        /// </summary>
        /// <param name="catalogItem">Catalog item.</param>
        /// <param name="callBack">Call back.</param>
        public static void PurchaseItem(CatalogItem catalogItem, PurchaseCallBack callBack)
        {
            if (catalogItem == null || catalogItem.VirtualCurrencyPrices == null || catalogItem.VirtualCurrencyPrices.Count <= 0)
            {
                if (callBack != null)
                    callBack(false, new List<ItemInstance>(), null);
            }
            else
            {
                // Buys with whichever currency the dictionary enumerates first, at that currency's
                // listed price.
                string virtualCurrency = new List<string>(catalogItem.VirtualCurrencyPrices.Keys)[0];

                // The stored uint price is cast to int for the request.
                PurchaseItem(
                    catalogItem.ItemId,
                    catalogItem.CatalogVersion,
                    virtualCurrency,
                    (int)(catalogItem.VirtualCurrencyPrices[virtualCurrency]),
                    callBack);
            }
        }


        /// <summary>
        /// Purchases item.
        /// </summary>
        /// <param name="itemId">Item identifier.</param>
        /// <param name="catalogVersion">Catalog version.</param>
        /// <param name="virtualCurrency">Virtual currency key.</param>
        /// <param name="price">Price.</param>
        /// <param name="callBack">Call back.</param>
        protected static void PurchaseItem(
            string itemId, string catalogVersion, string virtualCurrency, int price, PurchaseCallBack callBack)
        {
            // Captured by all three handlers. onPurchase replaces it with the granted items before
            // the inventory refresh, so the success callback receives them.
            List<ItemInstance> resultItems = new List<ItemInstance>();

            Action<bool> inventoryUpdateCallBack = (bool result) => { 
                if (callBack != null) 
                    callBack(result, resultItems, null); 
            };

            Action<PurchaseItemResult> onPurchase = (PurchaseItemResult result) =>
            {
                // A response that grants no items is reported as a failure, together with the
                // still-empty list.
                if (result.Items == null || result.Items.Count < 1)
                {
                    if (callBack != null)
                        callBack(false, resultItems);
                    return;
                }


                // Metrics record the requested currency and price, not values read back from the
                // response.
                OnPurchaseSuccess(itemId, catalogVersion, virtualCurrency, price);

                resultItems = result.Items;

                PlayFabUserInfoCtrl.UpdateUserInfo();
                PlayFabInventoryCtrl.UpdateInventory(inventoryUpdateCallBack);

                StatisticCtrl.AddPurchaseEvent(itemId);
            };

            Action<PlayFabError> onError = (PlayFabError error) =>
            {
                if (callBack != null)
                    callBack(false, resultItems, error);

                // Insufficient funds reaches the caller through error but is not passed to the
                // shared error handler.
                if (error.Error == PlayFabErrorCode.InsufficientFunds)
                    return;

                PlayFabErrorCtrl.onError(error);
            };


            var request = new PurchaseItemRequest
            {
                ItemId = itemId,
                VirtualCurrency = virtualCurrency,
                Price = price,
                CatalogVersion = catalogVersion,
            };

            PlayFabClientAPI.PurchaseItem(request, onPurchase, onError);
        }

        public static void OnPurchaseSuccess(string itemId, string catalogVersion, string virtualCurrency, int price)
        {
            // If the item is not in the cached catalogs, metrics fall back to the raw item id and
            // a null item class.
            var itemCatalog = PlayFabCatalogsCtrl.GetCatalogItem(catalogVersion, itemId);

            // The price is reported negated, as a spend of virtualCurrency; for example, a price
            // of 200 is reported as -200.
            Metrica.ReportEventCurrency(virtualCurrency, -price, itemCatalog?.ItemId ?? itemId, Metrica.CurrencyCategory.SHOP, "Buy", itemCatalog?.ItemClass);
            Metrica.ReportEventCurrencyFrom(itemCatalog, itemCatalog?.ItemId ?? itemId, Metrica.CurrencyCategory.SHOP, "Buy", itemCatalog?.ItemClass);
        }


        /// <summary>
        /// Sells item with unconvertable counts.
        /// </summary>
        /// <param name="itemInstanceId">Item instance identifier.</param>
        public static void SellItem(string itemInstanceId, bool sellAllItems, Action<bool> callBack = null)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "sellItem",
                FunctionParameter = new
                {
                    ItemInstanceId = itemInstanceId,
                    SellAllItems = sellAllItems
                },
            };

            Action<ExecuteCloudScriptResult> onResult = (ExecuteCloudScriptResult result) =>
            {
                // The caller's callback is handed to the inventory refresh, so it reports that
                // refresh's outcome; a script error in the result is only logged.
                PlayFabInventoryCtrl.UpdateInventory(callBack);
                PlayFabUserInfoCtrl.UpdateUserInfo();

                if (result.Error != null)
                    Debug.LogPlayFab(result.Error.Message + "\n" + result.Error.StackTrace);
                Debug.LogPlayFab("sell return value: " + result.FunctionResult);
            };

            Action<PlayFabError> onError = (PlayFabError error) =>
            {
                // Request-level failures go to the shared error handler before the caller receives
                // false.
                PlayFabErrorCtrl.onError(error);
                if (callBack != null)
                    callBack(false);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onResult, onError);
        }

        /// <summary>
        /// Sells gun.
        /// </summary>
        /// <param name="uniqueId">Unique identifier.</param>
        /// <param name="callBack">Call back.</param>
        public static void SellGun(string uniqueId, Action<bool> callBack)
        {
            // On success the caller's callback waits for the inventory refresh; on failure it
            // receives false with no refresh.
            Action<bool> onResult = (bool result) => {
                if (result)
                {
                    PlayFabInventoryCtrl.UpdateInventory(callBack);
                    PlayFabUserInfoCtrl.UpdateUserInfo();
                }
                else
                {
                    if (callBack != null)
                        callBack(false);
                }
            };

            PlayFabInventoryGuns.SellGun(uniqueId, onResult);
        }


        /// <summary>
        /// Sells the excess parts.
        /// </summary>
        /// <param name="itemInstanceId">Item instance identifier.</param>
        /// <param name="callBack">Side process result callback.</param>
        public static void SellExcessParts(string itemInstanceId, SellCallBack callBack = null)
        {
            // Same cloud script and pinned revision as the array overload, sending a one-element
            // id list.
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "sellExcessParts",
                SpecificRevision = 782,
                FunctionParameter = new { ItemInstanceIds = new string[] { itemInstanceId } },
            };

            Action<ExecuteCloudScriptResult> onResult = (ExecuteCloudScriptResult result) =>
            {
                // A null or non-object FunctionResult is reported to the caller as a failure.
                JsonObject jsonResult = result.FunctionResult as JsonObject;

                string status = jsonResult != null ? jsonResult["status"] as string : null;

                // Any status other than "OK" leaves the cached item unchanged and is logged as an
                // error.
                if (status != "OK")
                {                                                      
                    if (callBack != null)
                        callBack(false, itemInstanceId);
                    Debug.LogErrorPlayFab("SellExcessParts: " + result.FunctionResult);
                    return;
                }

                // Lowers the cached item's RemainingUses locally instead of refetching inventory;
                // the callback runs after this.
                RemoveExcessParts(itemInstanceId);

                if (callBack != null)
                    callBack(true, itemInstanceId);

                Debug.LogPlayFab("SellExcessParts: " + result.FunctionResult);
            };

            Action<PlayFabError> onError = (PlayFabError error) =>
            {
                PlayFabErrorCtrl.onError(error);
                if (callBack != null)
                    callBack(false, itemInstanceId);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onResult, onError);
        }


        /// <summary>
        /// Sell multiple items.
        /// </summary>
        /// <param name="itemInstanceIds">Item instancie identifiers.</param>
        /// <param name="callback">On side process complete callback.</param>
        public static void SellExcessParts(string[] itemInstanceIds, Action<bool> callback)
        {
            // A single cloud script call sells the excess for all the ids, and the caller gets one
            // overall result.
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "sellExcessParts",
                SpecificRevision = 782,
                FunctionParameter = new { ItemInstanceIds = itemInstanceIds },
            };

            Action<ExecuteCloudScriptResult> onResult = (ExecuteCloudScriptResult result) =>
            {
                JsonObject jsonResult = result.FunctionResult as JsonObject;

                // A null or non-object FunctionResult leaves status null, which fails like any
                // non-OK status.
                string status = jsonResult != null ? jsonResult["status"] as string : null;

                if (status != "OK")
                {
                    if (callback != null)
                        callback(false);
                    Debug.LogErrorPlayFab("SellExcessParts: " + result.FunctionResult);
                    return;
                }

                // Local RemainingUses are adjusted for the ids before the callback reports true.
                RemoveExcessParts(itemInstanceIds);

                if (callback != null)
                    callback(true);

                Debug.LogPlayFab("SellExcessParts: " + result.FunctionResult);
            };

            Action<PlayFabError> onError = (PlayFabError error) =>
            {
                PlayFabErrorCtrl.onError(error);
                if (callback != null)
                    callback(false);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onResult, onError);
        }
        #endregion static_workflow


        /// <summary>
        /// Returns the currency and amount paid for uses above the catalog's MaxCountLimit, or a
        /// zero amount when there is no limit, no excess, or an exception.
        /// </summary>
        public static KeyValuePair<string, uint> GetExcessPartsPrice(ItemInstance item, bool forOnePart = false)
        {
            try
            {
                var MaxValue = new KeyValuePair<string, uint>("MO", 0u);

                var itCatalog = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);

                var valuePair = GetSellPrice(itCatalog);

                // A zero base price is returned unchanged, keeping its currency.
                if (valuePair.Value == 0)
                    return valuePair;


                if (itCatalog == null || String.IsNullOrEmpty(itCatalog.CustomData))
                    return MaxValue;

                var obsoleteJO = JsonWrapper.DeserializeObject<JsonObject>(itCatalog.CustomData);

                // Without MaxCountLimit no use counts as excess.
                if (!obsoleteJO.ContainsKey("MaxCountLimit"))
                    return MaxValue;

                uint RemainingLimit = Convert.ToUInt32(obsoleteJO["MaxCountLimit"]);
                // pollPrice is true when the base price came from the CustomData
                // SellAmount/SellCurrency pair.
                bool pollPrice = obsoleteJO.ContainsKey(CUSTOM_DATA_CODE_SELL_AMOUNT) && obsoleteJO.ContainsKey(CUSTOM_DATA_CODE_SELL_CURRENCY);

                // Items with unknown uses, or with uses at or below the limit, have no excess.
                if (!item.RemainingUses.HasValue || item.RemainingUses.Value <= RemainingLimit)
                    return MaxValue;

                uint excessUses = forOnePart ? 1 : (uint)((item.RemainingUses.Value) - RemainingLimit);
                // Example: base price 10, limit 5 and RemainingUses 7 give 2 excess uses. With
                // custom sell data the price is 20; otherwise it is floor(20 / 4) = 5. With
                // forOnePart the result is 10 or 2.
                uint price = (uint)Mathf.Floor((float)valuePair.Value * excessUses / (pollPrice ? 1 : 4));

                return new KeyValuePair<string, uint>(valuePair.Key, price);
            }
            catch (Exception e)
            {
                Debug.LogErrorPlayFab(e);

                // Conversion or parse errors, such as a non-numeric MaxCountLimit, are logged and
                // give a zero amount.
                return new KeyValuePair<string, uint>("MO", 0);
            }
        }

        public static KeyValuePair<string, uint> GetSellPrice(ItemInstance item)
        {
            var itCatalog = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);

            // Items missing from the cached catalogs sell for nothing.
            if (itCatalog == null)
                return new KeyValuePair<string, uint>("MO", 0);

            return GetSellPrice(itCatalog);
        }

        private static KeyValuePair<string, uint> GetSellPrice(CatalogItem ct)
        {
            if (ct == null)
                return new KeyValuePair<string, uint>("MO", 0);

            if (!string.IsNullOrEmpty(ct.CustomData))
            {
                var obsoleteJO = JsonWrapper.DeserializeObject<JsonObject>(ct.CustomData);

                if (obsoleteJO != null && obsoleteJO.ContainsKey(CUSTOM_DATA_CODE_SELL_AMOUNT) && obsoleteJO.ContainsKey(CUSTOM_DATA_CODE_SELL_CURRENCY))
                {
                    // Both values go through Convert, so numeric strings and JSON numbers are both
                    // accepted; a negative or too-large amount throws OverflowException to the
                    // caller.
                    string key = Convert.ToString(obsoleteJO[CUSTOM_DATA_CODE_SELL_CURRENCY]);
                    uint value = Convert.ToUInt32(obsoleteJO[CUSTOM_DATA_CODE_SELL_AMOUNT]);
                    return new KeyValuePair<string, uint>(key, value);
                }
            }
            if (ct.VirtualCurrencyPrices != null)
            {
                // Returns the first entry in enumeration order; an empty dictionary falls through
                // to the zero default.
                foreach (var vp in ct.VirtualCurrencyPrices)
                    return vp;
            }

            return new KeyValuePair<string, uint>("MO", 0);
        }

        #region private_workflow

        private static void RemoveExcessParts(string itemInstanceId)
        {
            try
            {
                // An exception here is logged and not rethrown, so the caller's success callback
                // still runs.
                RemoveRemainingUses(itemInstanceId);
            }
            catch (Exception e)
            {
                Debug.LogErrorPlayFab(e);
            }
        }

        private static void RemoveExcessParts(string[] itemInstanceIds)
        {
            try
            {
                // One try block covers the whole loop, so an exception for one id leaves every
                // later id unadjusted.
                foreach (var uniqueId in itemInstanceIds)
                {
                    RemoveRemainingUses(uniqueId);
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorPlayFab(e);
            }
        }

        private static void RemoveRemainingUses(string itemInstanceId)
        {
            var item = PlayFabInventoryCtrl.GetItemByInstanceId(itemInstanceId);
            // Ids that are not in the cached inventory are skipped.
            if (item == null)
                return;

            int excessCount = ShopCollectedProductUIHandler.CountExcessParts(item);

            // Lowers the cached count by the number that CountExcessParts returns; because
            // RemainingUses is a nullable int, a null value stays null.
            if (excessCount > 0)
                item.RemainingUses -= excessCount;
        }
        #endregion private_workfow

        #endregion  runtime_support_methods_and_fields
    }
}
