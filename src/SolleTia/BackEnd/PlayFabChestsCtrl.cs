/*
 * Keeps a client-side cache of the player's chest containers and runs the PlayFab CloudScript
 * calls that list, buy, open, fast-open and grant chests, plus a repeating timed chest. Each call
 * sends ExecuteCloudScript and checks a "status" string in the JSON result. A successful call can
 * parse "chestContainersList", a list of string lists in which entry 0 is a container instance id
 * and entry 1 an opening start in milliseconds since 1970. That list either rebuilds the static
 * chestContainersInfoList or prunes it, and then onChestsUpdate fires. Timed chest state
 * (nextTimeChestIn, TimeChestsCount) is refreshed by a coroutine that calls UpdateTimeChest every
 * TIME_CHEST_UPDATE_FREQUENCY seconds while logged in. Nearly all state is static, so every
 * instance and caller shares one cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

using Debug = Core.Debug;
using Core.Metrica;

using Core.ClientMigration.Math;

using SolleTia.BackEnd.Chests;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// The only instance code here is the refresh coroutine and its Unity lifecycle hooks. Every
    /// chest query and server call is static and can be used without an instance.
    /// </summary>
    public class PlayFabChestsCtrl : MonoBehaviour
    {
        /// <summary>
        /// GetChestOpenDate compares ids against this value and answers from nextTimeChestIn
        /// instead of searching the container cache.
        /// </summary>
        public const string TIME_CHEST_ID = "Chest-Timer";
        public const string EMPTY_CHEST_ID = "Chest-Empty";
        public const string LOCKED_CHEST_ID = "Chest-Locked";

        /// <summary>
        /// This key names the timed chest field at several nesting levels of CloudScript results.
        /// OpenTimeChest, UpdateTimeChest and ParseTimeChest each index with it.
        /// </summary>
        public const string USERDATA_NEXT_TIME_CHEST = "NextTimeChest";
        public const string USERDATA_CHEST_SLOT = "ChestSlot-";
        public const string CUSTOM_DATA_CODE_CHEST_TOKENS_LIST = "ChestTokens";

        /// <summary>
        /// These limits are public and mutable. ChestLimit and ChestLimitForUI read them on every
        /// call, so a change takes effect at once.
        /// </summary>
        public static int CHEST_LIMIT_PREMIUM = 7;
        public static int CHEST_LIMIT_DEFAULT = 3;

        /// <summary>
        /// These keys are looked up in a catalog item's CustomData JSON. A missing key yields 0 for
        /// that cost or duration.
        /// </summary>
        public static string CHEST_CONTAINER_FAST_OPEN_COST_KEY = "FastOpenCost";
        public static string CHEST_CONTAINER_PURCHASE_COST_KEY = "PurchaseCost";
        public static string CHEST_CONTAINER_OPENING_DURATION_KEY = "OpeningTime";

        /// <summary>
        /// This value is passed to WaitForSeconds, so it is in seconds: one timed chest refresh
        /// every ten minutes.
        /// </summary>
        protected const int TIME_CHEST_UPDATE_FREQUENCY = 600;//sec

        /// <summary>
        /// Listeners get true after the cache or timed chest state has been rebuilt, pruned or
        /// reparsed. They get false only when a full refresh fails to get the list.
        /// </summary>
        public static Action<bool> onChestsUpdate;

        /// <summary>
        /// UpdateChestContainersInfo() and the buy flow clear and rebuild this list, and the list
        /// overload prunes it. GetAllContainersInfoList hands out the same instance, so callers see
        /// later changes.
        /// </summary>
        protected static List<ChestContainerInfo> chestContainersInfoList = new List<ChestContainerInfo>();

        /// <summary>
        /// Until the first ParseTimeChest this holds default(DateTime), which is earlier than any
        /// server time. IsAnyTimeChestReadyForOpen therefore reports true before the first refresh.
        /// </summary>
        protected static DateTime nextTimeChestIn;

        /// <summary>
        /// This is set only when a parsed timed chest result contains "Count". Otherwise it keeps
        /// its previous value.
        /// </summary>
        public static int TimeChestsCount { get; private set; }

        /// <summary>
        /// On failure result is false and both lists are null. On success the inventory list is
        /// PlayFabInventoryCtrl.InventorySnapshot.
        /// </summary>
        public delegate void GetChestContainersCallback(
                                                        bool result,
                                                        List<List<string>> chestContainersInfoList,
                                                        List<ItemInstance> inventoryItems
                                                        );

        /// <summary>
        /// The failure paths pass only (false, null), so commonCategory falls back to SHOP and
        /// chestInfo to null. Only success calls fill in the container info.
        /// </summary>
        public delegate void OpenChestCallBack(
                                                bool result,
                                                List<ItemInstance> items,
                                                Metrica.CurrencyCategory commonCategory = Metrica.CurrencyCategory.SHOP,
                                                ChestContainerInfo chestInfo = null );

        /// <summary>
        /// Fetches the server list, then rebuilds the whole cache. Each entry is paired with its
        /// inventory item, and CreateChestContainerInfo computes its costs and dates from the
        /// catalog.
        /// </summary>
        public static void UpdateChestContainersInfo()
        {
            GetChestContainersInfo(( bool result, List<List<string>> containersInfoList, List<ItemInstance> inventoryItems ) =>
                {
                    if (result == true)
                    {
                        // The cache is cleared before rebuilding, so containers the server no
                        // longer lists drop out instead of lingering.
                        chestContainersInfoList.Clear();

                        foreach (List<string> containersInfo in containersInfoList)
                        {
                            // An entry whose id has no "chest"-class item in the inventory
                            // snapshot is skipped without logging.
                            ItemInstance containerItem = GetContainerItemWithId(inventoryItems, containersInfo[0]);
                            if (containerItem != null)
                            {
                                // A bad catalog entry (missing item, CustomData or numeric value)
                                // drops only that container. The rest of the list still loads.
                                try
                                {
                                    ChestContainerInfo chestContainerInfo = CreateChestContainerInfo(containerItem, containersInfo);
                                    chestContainersInfoList.Add(chestContainerInfo);
                                }
                                catch (Exception e)
                                {
                                    Debug.LogErrorPlayFab("GetChestContainersInfo: " + e);
                                    ProcessWrongChestItem(containerItem);
                                }
                            }
                        }
                        // This reports true even if some entries were skipped or failed to parse.
                        onChestsUpdate?.Invoke(true);
                    }
                    else
                    {
                        onChestsUpdate?.Invoke(false);
                    }
                });
        }

        /// <summary>
        /// True when the next timed chest moment is already in the past by server time, or when at
        /// least one timed chest is banked.
        /// </summary>
        public static bool IsAnyTimeChestReadyForOpen()
        {
            return GetChestOpenDate(TIME_CHEST_ID) < PlayFabCtrl.ServerTime || TimeChestsCount > 0;
        }

        /// <summary>
        /// This overload only removes cached containers that are missing from the new server list.
        /// It never adds containers or refreshes their dates. For example, cache A,B,C against
        /// server list A,C leaves A,C.
        /// </summary>
        public static void UpdateChestContainersInfo(List<List<string>> updatedContainersInfo)
        {
            // Removals are collected first because removing from a List inside its own foreach
            // throws an InvalidOperationException.
            List<ChestContainerInfo> toRemove = new List<ChestContainerInfo>();
            foreach (ChestContainerInfo info in chestContainersInfoList)
            {
                if ( ! HasContainerInfoWithId(updatedContainersInfo, info.containerId))
                {
                    toRemove.Add(info);
                }
            }
            foreach (ChestContainerInfo info in toRemove)
            {
                chestContainersInfoList.Remove(info);
            }
            onChestsUpdate?.Invoke(true);
        }

        /// <summary>
        /// An id that is neither the timed chest nor cached returns the current server time, so it
        /// reads as openable now.
        /// </summary>
        public static DateTime GetChestOpenDate(string id)
        {
            if (id == TIME_CHEST_ID)
            {
                return nextTimeChestIn;
            }
            else
            {
                ChestContainerInfo info = ContainerInfoWithId(id);
                if (info != null)
                {
                    return info.endOpeningDate;
                }
                else
                {
                    return PlayFabCtrl.ServerTime;
                }
            }
        }

        /// <summary>
        /// Asks CloudScript to open a container whose timer has run out. On success the granted
        /// items are returned, GunPerk items are flagged, and the opened container is pruned from
        /// the cache.
        /// </summary>
        public static void OpenChest(string chestInstanceId, OpenChestCallBack callBack)
        {
            // The info is fetched before the request, so the callback still receives it after
            // UpdateChestContainersInfo has removed this container from the cache.
            ChestContainerInfo containerInfo = ContainerInfoWithId(chestInstanceId);
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = "openChestContainer";
            request.SpecificRevision = 782;
            request.FunctionParameter = new
            {
                instanceId = chestInstanceId
            };
            Action<ExecuteCloudScriptResult> OnSuccess = ( ExecuteCloudScriptResult result ) =>
            {
                try
                {
                    // If FunctionResult is not a JsonObject, or has no "status", the indexing
                    // throws and control goes to the catch below, which reports failure.
                    JsonObject jsonResult = result.FunctionResult as JsonObject;
                    string status = jsonResult["status"] as string;
                    if (status == "OK")
                    {
                        object obj = jsonResult["grantedItemsInfo"];
                        // grantedItemsInfo arrives as a parsed JSON value. Convert.ToString turns
                        // it back into text so JsonWrapper can deserialize it as typed
                        // ItemInstance objects.
                        List<ItemInstance> items = JsonWrapper.DeserializeObject<List<ItemInstance>>(Convert.ToString(obj));

                        foreach (ItemInstance item in items)
                        {
                            // Perk items are flagged in the armory panel by instance id so that
                            // screen can mark them as new.
                            if (item.ItemClass == "GunPerk")
                            {
                                UI.UGUI.ArmoryPanel.SetNewUpgrade(item.ItemInstanceId);
                            }
                        }
                        // The server returns the remaining containers, and pruning against them
                        // removes the opened one from the cache.
                        List<List<string>> chestContainerInfoList = JsonWrapper.DeserializeObject<List<List<string>>>(jsonResult["chestContainersList"] as string);
                        UpdateChestContainersInfo(chestContainerInfoList);
                        callBack?.Invoke(true, items, Metrica.CurrencyCategory.SHOP, containerInfo);
                    }
                    else
                    {
                        callBack?.Invoke(false, null);
                        Debug.LogErrorPlayFab(result.FunctionResult);
                    }
                }
                catch (Exception e)
                {
                    callBack?.Invoke(false, null);
                    // This catch logs the CloudScript error fields of the result, not the caught
                    // exception.
                    Debug.LogErrorPlayFab("OpenChest parse: error - " + result.Error.Error
                    + ", error message - " + result.Error.Message
                    + ", error stacktrace - " + result.Error.StackTrace);
                    if (result.Logs != null)
                    {
                        foreach (LogStatement log in result.Logs)
                        {
                            Debug.LogErrorPlayFab("-----log -" + log.Message + ", details = " + log.Data);
                        }
                    }
                }
            };

            // Transport or API errors go to the shared error handler and also show a notification.
            // Each chest call uses its own ERROR number, so messages can be told apart.
            Action<PlayFabError> OnFailure = (PlayFabError error) =>
            {
                callBack?.Invoke(false, null);
                PlayFabErrorCtrl.onError(error);
                UIAlertView.ShowNotification("Chest ERROR3 "+error.Error+" "+error.ErrorMessage);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, OnSuccess, OnFailure);
        }

        /// <summary>
        /// Folds bundle grants back into a displayable list. Each id in a bundle's contents takes
        /// one use from a matching stackable grant. Stackable grants with no uses left are dropped.
        /// Bundles and non-stackable items are kept. If anything throws, the input list is returned
        /// untouched.
        /// </summary>
        public static List<ItemInstance> RemoveBundleItemsFromList(List<ItemInstance> items)
        {
            try
            {
                List<ItemInstance> allItems = new List<ItemInstance>();
                List<ItemInstance> bundleItems = new List<ItemInstance>();
                List<ItemWithUses> regularItems = new List<ItemWithUses>();
                foreach (ItemInstance item in items)
                {
                    // Any item with BundleContents, even an empty list, counts as a bundle and is
                    // never merged into the stack list.
                    if (item.BundleContents != null)
                    {
                        bundleItems.Add(item);
                    }
                    else
                    {
                        CatalogItem catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);
                        // Non-stackable catalog items are kept as they are and never matched
                        // against bundle contents. Items missing from the catalog fall through to
                        // the stack list.
                        if (catalogItem != null && ! catalogItem.IsStackable)
                        {
                            allItems.Add(item);
                        }
                        else
                        {
                            // Uses starts at UsesIncrementedBy, or 0 when that is null. Such a
                            // stack can absorb no bundle ids and is dropped at the end.
                            regularItems.Add(new ItemWithUses{Item = item, Uses = item.UsesIncrementedBy ?? 0});
                        }
                    }
                }
                foreach (ItemInstance bundle in bundleItems)
                {
                    foreach (string id in bundle.BundleContents)
                    {
                        // Scans from the end and breaks on the first hit, so each bundle content
                        // id calls SubstractUses on at most one stack, the last matching one that
                        // still has uses.
                        for (int i = regularItems.Count - 1; i >= 0; --i)
                        {
                            if (regularItems[i].Item.ItemId == id && regularItems[i].Uses > 0)
                            {
                                regularItems[i].SubstractUses(1);
                                break;
                            }
                        }
                    }

                    // The bundle's remaining count is taken from the first stack that matches its
                    // first content id and was actually incremented.
                    if (bundle.BundleContents != null && bundle.BundleContents.Count > 0)
                    {
                        string itemId = bundle.BundleContents[0];
                        foreach (ItemWithUses item in regularItems)
                        {
                            if (item.Item.ItemId == itemId)
                            {
                                if (item.Item.UsesIncrementedBy != null
                                    && item.Item.UsesIncrementedBy > 0)
                                {
                                    // For example, a stack with UsesIncrementedBy 5 and
                                    // RemainingUses 12, in a bundle of 3 ids, gives substractUses
                                    // 5 - 3 = 2 and bundle RemainingUses 12 - 2 = 10.
                                    int substractUses = (int)item.Item.UsesIncrementedBy - bundle.BundleContents.Count;
                                    bundle.RemainingUses = item.Item.RemainingUses - substractUses;
                                    break;
                                }
                            }
                        }
                    }

                    // A bundle is added even when no stack matched. In that case its RemainingUses
                    // is left as the server sent it.
                    allItems.Add(bundle);
                }
                foreach (ItemWithUses item in regularItems)
                {
                    // Stacks whose Uses reached 0, or started at 0, are left out of the result.
                    if (item.Uses > 0)
                    {
                        allItems.Add(item.Item);
                    }
                }
                return allItems;
            }
            catch(Exception e)
            {
                Debug.LogError("Error while parse items from chest! "+e);
                // Any exception returns the original list unchanged, so callers always get
                // something to show.
                return items;
            }
        }

        /// <summary>
        /// Opens a container before its timer ends by paying currency. The price is checked locally
        /// first, then CloudScript opens the container and the cache is pruned as in OpenChest.
        /// </summary>
        public static void FastOpenChest(string chestInstanceId, OpenChestCallBack callBack)
        {
            ChestContainerInfo containerInfo = ContainerInfoWithId(chestInstanceId);
            // An id that is not cached fails at once with no server call.
            if (containerInfo == null)
            {
                callBack?.Invoke(false, null);
                return;
            }
            // The time-based price is 0 for a container that is ready or not found. In that case
            // the catalog fastOpenCost is used instead.
            int actualPrice = GetChestActualPrice(containerInfo.containerId);
            if (actualPrice == 0)
            {
                actualPrice = containerInfo.fastOpenCost;
            }
            // If the local balance of "MO" is below the price, the call fails without contacting
            // the server.
            if (PlayFabUserInfoCtrl.GetCurrency("MO") < actualPrice)
            {
                callBack?.Invoke(false, null);
                return;
            }
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = "fastOpenChestContainer";
            request.SpecificRevision = 760;
            request.FunctionParameter = new
            {
                instanceId = chestInstanceId
            };
            Action<ExecuteCloudScriptResult> OnSuccess = (ExecuteCloudScriptResult result) =>
                {
                    try
                    {
                        JsonObject jsonResult = result.FunctionResult as JsonObject;
                        string status = jsonResult["status"] as string;
                        if (status == "OK")
                        {
                            // The spend is reported as a negative hard currency amount, using the
                            // price computed before the request was sent.
                            Metrica.ReportEventHardCurrency(-actualPrice, containerInfo.containerCatalogItemId, Metrica.CurrencyCategory.SKIP, "Skip/Timer/Chest");

                            object obj = jsonResult["grantedItemsInfo"];
                            List<ItemInstance> items = JsonWrapper.DeserializeObject<List<ItemInstance>>(Convert.ToString(obj));
                            foreach (ItemInstance item in items)
                            {
                                if (item.ItemClass == "GunPerk")
                                {
                                    UI.UGUI.ArmoryPanel.SetNewUpgrade(item.ItemInstanceId);
                                }
                            }
                            List<List<string>> chestContainerInfoList = JsonWrapper.DeserializeObject<List<List<string>>>(jsonResult["chestContainersList"] as string);
                            UpdateChestContainersInfo(chestContainerInfoList);
                            // The callback gets the SHOP category even though the spend above was
                            // reported as SKIP.
                            callBack?.Invoke(true, items, Metrica.CurrencyCategory.SHOP, containerInfo);
                        }
                        else
                        {
                            callBack?.Invoke(false, null);
                            Debug.LogErrorPlayFab(result.FunctionResult);
                        }
                    }
                    catch (Exception e)
                    {
                        callBack?.Invoke(false, null);
                        Debug.LogErrorPlayFab("FastOpenChest parse: error - " + result.Error.Error
                                                                 + ", error message - " + result.Error.Message
                                                                 + ", error stacktrace - " + result.Error.StackTrace);
                        if (result.Logs != null)
                        {
                            foreach (LogStatement log in result.Logs)
                            {
                                Debug.LogErrorPlayFab("-----log - " + log.Message + ", details = " + log.Data);
                            }
                        }
                    }
                };

            Action<PlayFabError> OnFailure = (PlayFabError error) =>
                {
                    callBack?.Invoke(false, null);
                    PlayFabErrorCtrl.onError(error);
                    UIAlertView.ShowNotification("Chest ERROR2 "+error.Error+" "+error.ErrorMessage);
                };

            PlayFabClientAPI.ExecuteCloudScript(request, OnSuccess, OnFailure);
        }

        /// <summary>
        /// Asks CloudScript to grant the timed chest, then unlocks the granted container in a
        /// second request. callBack is answered by that unlock, not by this method's success path.
        /// </summary>
        public static void OpenTimeChest(OpenChestCallBack callBack)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = "grantTimeChest";
            request.SpecificRevision = 782;
            Action<ExecuteCloudScriptResult> OnSuccess = (ExecuteCloudScriptResult result) =>
                {
                    try
                    {
                        JsonObject jsonResult = result.FunctionResult as JsonObject;
                        string status = jsonResult["status"] as string;
                        if (status == "OK")
                        {
                            string chestInstanceItemId = jsonResult["ChestInstanceItemId"] as string;
                            string catalogVersion = jsonResult["ChestCatalog"] as string;
                            // The unlock runs asynchronously and reports the drop with the FREEBIE
                            // category. The fresh container is usually not cached, so chestInfo
                            // reaches the callback as null.
                            UnlockChestContainer(chestInstanceItemId, catalogVersion, Metrica.CurrencyCategory.FREEBIE, callBack);

                            // In this result the timer data is nested twice under
                            // USERDATA_NEXT_TIME_CHEST, and ParseTimeChest reads that key a third
                            // time. UpdateTimeChest unwraps only one level before calling
                            // ParseTimeChest.
                            JsonObject jsonData = PlayFabSimpleJson.DeserializeObject<JsonObject>((result.FunctionResult as JsonObject)[USERDATA_NEXT_TIME_CHEST].ToString());
                            JsonObject data = PlayFabSimpleJson.DeserializeObject<JsonObject>(jsonData[USERDATA_NEXT_TIME_CHEST].ToString());
                            // The timer state is parsed right after the unlock request starts, so
                            // onChestsUpdate can fire before the unlock callback.
                            ParseTimeChest(data);
                        }
                        else
                        {
                            callBack?.Invoke(false, null);
                            Debug.LogErrorPlayFab(result.FunctionResult);
                        }
                    }
                    catch (Exception e)
                    {
                        callBack?.Invoke(false, null);
                        Debug.LogErrorPlayFab("OpenTimeChest parse: " + result.FunctionResult + " || " + e);
                    }
                };
            Action<PlayFabError> OnFailure = (PlayFabError error) =>
                {
                    callBack?.Invoke(false, null);
                    PlayFabErrorCtrl.onError(error);
                    UIAlertView.ShowNotification("Chest ERROR0 "+error.Error+" "+error.ErrorMessage);
                };
            PlayFabClientAPI.ExecuteCloudScript(request, OnSuccess, OnFailure);
        }
        /// <summary>
        /// Unlocks a container instance through the standard client API and passes the granted
        /// items straight to callBack with the given category.
        /// </summary>
        public static void UnlockChestContainer(
                                                string containerInstanceId,
                                                string catalogVersion,
                                                Metrica.CurrencyCategory commonCategory,//FREEBIE or SHOP
                                                OpenChestCallBack callBack)
        {
            // The cached info is captured once. It is null for containers not in the cache, such
            // as a timed chest just granted.
            ChestContainerInfo containerInfo = ContainerInfoWithId(containerInstanceId);
            UnlockContainerInstanceRequest request = new UnlockContainerInstanceRequest()
                                                         {
                                                             ContainerItemInstanceId = containerInstanceId,
                                                             CatalogVersion = catalogVersion
                                                         };
            Action<UnlockContainerItemResult> OnSuccess = (UnlockContainerItemResult result) =>
                {
                    // callBack runs before the GunPerk items below are flagged, so at that moment
                    // the armory panel has not yet marked them.
                    callBack?.Invoke(true, result.GrantedItems, commonCategory, containerInfo);
                    Debug.LogPlayFab("drop from chest: " + containerInstanceId);
                    foreach (ItemInstance item in result.GrantedItems)
                    {
                        Debug.LogPlayFab("drop: " + item.ItemId + " " + item.UsesIncrementedBy + " of " + item.RemainingUses);

                        if (item.ItemClass == "GunPerk")
                        {
                            UI.UGUI.ArmoryPanel.SetNewUpgrade(item.ItemInstanceId);
                        }
                    }
                };
            Action<PlayFabError> OnFailure = (PlayFabError error) =>
                {
                    callBack?.Invoke(false, null);
                    PlayFabErrorCtrl.onError(error);
                    UIAlertView.ShowNotification("Chest ERROR1 "+error.Error+" "+error.ErrorMessage);
                };
            PlayFabClientAPI.UnlockContainerInstance(request, OnSuccess, OnFailure);
        }

        /// <summary>
        /// Buys a container of the given type through CloudScript. After an inventory refresh it
        /// rebuilds the whole cache, because the new container's item instance must be in the
        /// inventory before it can be matched.
        /// </summary>
        public static void BuyChestContainerWithType(
                                                        ChestType chestContainerType,
                                                        PlayFabCtrl.CallBackWithPFEeeror callBack,
                                                        bool transferHardCurrency)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = "buyChestContainer";
            request.SpecificRevision = 782;
            request.FunctionParameter = new
            {
                type = (int)chestContainerType,
                transferHardCurrency = transferHardCurrency
            };
            Action<ExecuteCloudScriptResult> OnSuccess = (ExecuteCloudScriptResult result) =>
                {
                    try
                    {
                        JsonObject jsonResult = result.FunctionResult as JsonObject;
                        string status = jsonResult["status"] as string;
                        if (status == "OK")
                        {
                            // The spend is reported from the catalog PurchaseCost. It is 0 when
                            // the catalog item or its key is missing.
                            Metrica.ReportEventSoftCurrency(-PurchaseCostOfChestWithType(chestContainerType),
                                                            chestContainerType.ToString(),
                                                            Metrica.CurrencyCategory.SHOP,
                                                            "Buy/Chest");

                            PlayFabUserInfoCtrl.UpdateUserInfo(null, true, false);
                            List<List<string>> chestContainerInfoList =
                                JsonWrapper.DeserializeObject<List<List<string>>>(jsonResult["chestContainersList"] as string);

                            // The rebuild waits for the inventory refresh so InventorySnapshot
                            // contains the new container. The refresh result itself is ignored and
                            // the rebuild runs either way.
                            PlayFabInventoryCtrl.UpdateInventory(
                                ( bool updateInventoryResult ) =>
                                {
                                    // The rebuild mirrors UpdateChestContainersInfo(): clear,
                                    // match each id against the inventory, and skip entries that
                                    // fail to parse.
                                    chestContainersInfoList.Clear();
                                    foreach (List<string> containersInfo in chestContainerInfoList)
                                    {
                                        ItemInstance containerItem = GetContainerItemWithId(PlayFabInventoryCtrl.InventorySnapshot, containersInfo[ 0 ]);
                                        if (containerItem != null)
                                        {
                                            try
                                            {
                                                ChestContainerInfo chestContainerInfo = CreateChestContainerInfo(
                                                                                                                 containerItem,
                                                                                                                 containersInfo);
                                                chestContainersInfoList.Add(chestContainerInfo);
                                            }
                                            catch (Exception e)
                                            {
                                                Debug.LogErrorPlayFab("BuyChestContainerWithType: " + e);
                                                ProcessWrongChestItem(containerItem);
                                            }
                                        }
                                    }
                                    // callBack gets success before onChestsUpdate fires, so
                                    // callers see the result before general listeners redraw.
                                    callBack?.Invoke(true, null);
                                    onChestsUpdate?.Invoke(true);
                                } );
                        }
                        else
                        {
                            callBack?.Invoke(false, null);
                            Debug.LogErrorPlayFab(result.FunctionResult);
                        }
                    }
                    catch (Exception e)
                    {
                        callBack?.Invoke(false, null);
                        Debug.LogErrorPlayFab("BuyChestContainerWithType parse: error - " + result.Error.Error
                                                                            + ", error message - " + result.Error.Message
                                                                            + ", error stacktrace - " + result.Error.StackTrace);
                        if (result.Logs != null)
                        {
                            foreach (LogStatement log in result.Logs)
                            {
                                Debug.LogErrorPlayFab("-----log - " + log.Message + ", details = " + log.Data);
                            }
                        }
                    }
                };

            // Unlike the open paths, a failed purchase shows no notification. It only goes to the
            // shared error handler.
            Action<PlayFabError> OnFailure = (PlayFabError error) =>
                {
                    callBack?.Invoke(false, null);
                    PlayFabErrorCtrl.onError(error);
                };

            PlayFabClientAPI.ExecuteCloudScript(request, OnSuccess, OnFailure);
        }

        /// <summary>
        /// Fetches the raw container list for the caller to turn into cache entries. A status of
        /// "OK_CONVERTED" first requires an inventory refresh that excludes chest containers, and
        /// only then is the result delivered.
        /// </summary>
        public static void GetChestContainersInfo(GetChestContainersCallback callBack)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
                FunctionName = "getChestContainersInfo",
                SpecificRevision = 782
            };
            Action<ExecuteCloudScriptResult> OnSuccess = (ExecuteCloudScriptResult result) =>
                {
                    try
                    {
                        JsonObject jsonResult = result.FunctionResult as JsonObject;
                        string status = jsonResult["status"] as string;
                        // Both statuses count as success. Any other value falls to the failure
                        // branch below.
                        if (status == "OK" || status == "OK_CONVERTED")
                        {
                            string containersInfo = jsonResult["chestContainersList"] as string;
                            List<List<string>> chestContainerInfoList =
                                JsonWrapper.DeserializeObject<List<List<string>>>(containersInfo);
                            // With a null callBack the list is still parsed, but nothing is
                            // delivered.
                            if (callBack != null)
                            {
                                if (status == "OK_CONVERTED")
                                {
                                    PlayFabInventoryCtrl.UpdateInventoryWithoutChestContainers(
                                        ( bool updateInventoryResult ) =>
                                        {
                                            // If the inventory refresh fails, the parsed list is
                                            // withheld and passed as null together with result
                                            // false.
                                            List<List<string>> chestContainerInfoList2 =
                                                updateInventoryResult ? chestContainerInfoList : null;
                                            callBack(updateInventoryResult,
                                                        chestContainerInfoList2,
                                                        PlayFabInventoryCtrl.InventorySnapshot );
                                        } );
                                }
                                else
                                {
                                    // Plain "OK" hands over the current inventory snapshot without
                                    // refreshing it.
                                    callBack(true, chestContainerInfoList, PlayFabInventoryCtrl.InventorySnapshot);
                                }
                            }
                        }
                        else
                        {
                            callBack?.Invoke(false, null, null);
                            Debug.LogErrorPlayFab(result.FunctionResult);
                        }
                    }
                    catch (Exception e)
                    {
                        callBack?.Invoke(false, null, null);
                        Debug.LogErrorPlayFab("GetChestContainersInfo parse: error - " + result.Error.Error
                                                                           + ", error message - " + result.Error.Message
                                                                           + ", error stacktrace - " + result.Error.StackTrace);
                        if (result.Logs != null)
                        {
                            foreach (LogStatement log in result.Logs)
                            {
                                Debug.LogErrorPlayFab("-----log - " + log.Message + ", details = " + log.Data);
                            }
                        }
                    }
                };

            Action<PlayFabError> OnFailure = (PlayFabError error) =>
                {
                    callBack?.Invoke(false, null, null);
                    PlayFabErrorCtrl.onError(error);
                };

            PlayFabClientAPI.ExecuteCloudScript(request, OnSuccess, OnFailure);
        }

        /// <summary>
        /// Asks CloudScript to grant a chest token. On "OK" the inventory is refreshed, and then
        /// the granted catalog id and items go to callBack. Every other outcome, including parse
        /// errors, ends in one failure call.
        /// </summary>
        public static void GrantChestToken( PlayFabChestDropCtrl.GrantChestCallBack callBack )
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = "grantChestToken";
            request.SpecificRevision = 782;
            Action<ExecuteCloudScriptResult> OnSuccess = ( ExecuteCloudScriptResult result ) =>
                {
                    try
                    {
                        // User info is refreshed before the status check, so it happens on any
                        // call that reached the server.
                        PlayFabUserInfoCtrl.UpdateUserInfo(null, false, true);
                        JsonObject jsonResult = result.FunctionResult as JsonObject;
                        // This checks status with ContainsKey and a null test, so a malformed
                        // result falls through to the failure call instead of throwing.
                        if (jsonResult != null && jsonResult.ContainsKey("status")
                            && jsonResult["status"] as string == "OK")
                        {
                            object obj = jsonResult["grantedItems"];
                            List<ItemInstance> grantedItems = JsonWrapper.DeserializeObject<List<ItemInstance>>(Convert.ToString(obj));
                            string grantedChestCatalogItemId = jsonResult["grantedChestCatalogItemId"] as string;
                            PlayFabInventoryCtrl.UpdateInventory(
                                ( bool updateInventoryResult ) =>
                                {
                                    // Success is reported once the inventory refresh finishes,
                                    // whatever that refresh returned.
                                    callBack?.Invoke(true, grantedChestCatalogItemId, grantedItems);
                                } );
                            // The early return skips the shared failure call below, so callBack
                            // runs exactly once on this path.
                            return;
                        }
                        Debug.LogPlayFab("ChooseChestToken is wrong: " + result.FunctionResult);
                    }
                    catch (Exception e)
                    {
                        Debug.LogErrorPlayFab("Finish parse: " + result.FunctionResult + " || " + e);
                    }
                    // Reached after a non-OK status or any exception while parsing.
                    callBack?.Invoke(false, null, null);
                };

            Action<PlayFabError> OnFailure = (PlayFabError error) =>
                {
                    PlayFabErrorCtrl.onError(error);
                    callBack?.Invoke(false, null, null);
                };
            PlayFabClientAPI.ExecuteCloudScript(request, OnSuccess, OnFailure);
        }

        /// <summary>
        /// Builds a cache entry from an inventory item and its server list entry. Costs and
        /// duration come from the catalog CustomData, and the dates come from the server start
        /// time. It throws if the catalog item, its CustomData, or entry 1 is missing or malformed.
        /// Callers catch that and skip the entry.
        /// </summary>
        protected static ChestContainerInfo CreateChestContainerInfo(ItemInstance containerItem, List<string> containerInfoList)
        {
            CatalogItem catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(containerItem.CatalogVersion, containerItem.ItemId);
            JsonObject catalogItemCustomData = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);
            ChestContainerInfo chestContainerInfo = new ChestContainerInfo();
            chestContainerInfo.containerId = containerItem.ItemInstanceId;
            chestContainerInfo.containerCatalogItemId = containerItem.ItemId;
            chestContainerInfo.fastOpenCost = catalogItemCustomData.ContainsKey(CHEST_CONTAINER_FAST_OPEN_COST_KEY) ? Convert.ToInt32(catalogItemCustomData[CHEST_CONTAINER_FAST_OPEN_COST_KEY]) : 0;
            chestContainerInfo.purchaseCost = catalogItemCustomData.ContainsKey(CHEST_CONTAINER_PURCHASE_COST_KEY) ? Convert.ToInt32(catalogItemCustomData[CHEST_CONTAINER_PURCHASE_COST_KEY]) : 0;
            chestContainerInfo.openingDuration = catalogItemCustomData.ContainsKey(CHEST_CONTAINER_OPENING_DURATION_KEY) ? Convert.ToInt32(catalogItemCustomData[CHEST_CONTAINER_OPENING_DURATION_KEY]) : 0;
            // Entry 1 is milliseconds since 1970 as a string, added to that epoch as a TimeSpan.
            chestContainerInfo.startOpeningDate = new DateTime(1970, 1 ,1) + TimeSpan.FromMilliseconds(Convert.ToDouble(containerInfoList[1]));
            // The end is the start plus OpeningTime seconds. For example, OpeningTime 3600 gives
            // an end one hour after the start, and a missing key gives end equal to start.
            chestContainerInfo.endOpeningDate = chestContainerInfo.startOpeningDate.AddSeconds(chestContainerInfo.openingDuration);
            return chestContainerInfo;
        }

        /// <summary>
        /// Only logs. The item is neither removed nor changed, so it will fail again on the next
        /// rebuild.
        /// </summary>
        protected static void ProcessWrongChestItem(ItemInstance item)
        {
            Debug.LogPlayFab("Sailing wrong chest token!");
        }

        /// <summary>
        /// Returns the first inventory item with class "chest" and the given instance id, or null.
        /// </summary>
        protected static ItemInstance GetContainerItemWithId(List<ItemInstance> inventoryItems, string containerId)
        {
            foreach (ItemInstance item in inventoryItems)
            {
                if (item.ItemClass == "chest" && item.ItemInstanceId == containerId)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search of the cache by instance id that returns the first match, or null when
        /// none is cached.
        /// </summary>
        public static ChestContainerInfo ContainerInfoWithId(string containerId)
        {
            foreach (ChestContainerInfo info in chestContainersInfoList)
            {
                if (info.containerId == containerId)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// True as soon as any cached container reports IsOpening. An empty cache gives false.
        /// </summary>
        public static bool HasContainerOpeningInProgress()
        {
            foreach (ChestContainerInfo info in chestContainersInfoList)
            {
                if (info.IsOpening())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The UI limit also shows the premium size when the cache already holds more containers
        /// than the default limit. ChestLimit looks only at premium status.
        /// </summary>
        public static int ChestLimitForUI()
        {
            return IsPremiumChestLimitActive() ? CHEST_LIMIT_PREMIUM : CHEST_LIMIT_DEFAULT;
        }

        public static int ChestLimit()
        {
            return PlayFabPremiumCtrl.UserHasPremium() ? CHEST_LIMIT_PREMIUM : CHEST_LIMIT_DEFAULT;
        }

        public static bool IsPremiumChestLimitActive()
        {
            // For example, 5 cached containers without premium gives true here, so ChestLimitForUI
            // returns CHEST_LIMIT_PREMIUM while ChestLimit returns CHEST_LIMIT_DEFAULT.
            return PlayFabPremiumCtrl.UserHasPremium() || (chestContainersInfoList.Count > CHEST_LIMIT_DEFAULT);
        }

        /// <summary>
        /// Prices a fast open from the time left. A closed container costs its full opening
        /// duration, a ready one costs 0, and one in progress costs the remaining seconds. An
        /// uncached id also returns 0.
        /// </summary>
        public static int GetChestActualPrice(string chestContainerId)
        {
            ChestContainerInfo info = ContainerInfoWithId(chestContainerId);
            if (info != null)
            {
                if (info.IsClosed())
                {
                    return SkipsEntitiesMathHelper.CalculateCost(info.openingDuration);
                }
                else if (info.ReadyForOpen())
                {
                    return 0;
                }
                else
                {
                    // The remaining seconds are truncated by the int cast. For example, 90.7
                    // seconds left is priced as 90.
                    double timeToOpenInSec = (info.endOpeningDate - PlayFabCtrl.ServerTime).TotalSeconds;
                    return SkipsEntitiesMathHelper.CalculateCost((int)timeToOpenInSec);
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the live cache itself, not a copy. The next rebuild clears it in place.
        /// </summary>
        public static List<ChestContainerInfo> GetAllContainersInfoList()
        {
            return chestContainersInfoList;
        }

        /// <summary>
        /// Matches entry 0 of each server list entry, as used when pruning the cache.
        /// </summary>
        public static bool HasContainerInfoWithId(List<List<string>> containersInfoList, string id)
        {
            foreach (List<string> info in containersInfoList)
            {
                if (info[0] == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads PurchaseCost from the "chests" catalog entry for the type. A missing catalog item,
        /// missing CustomData or missing key gives 0.
        /// </summary>
        public static int PurchaseCostOfChestWithType(ChestType chestType)
        {
            string itemId = ChestTypeToChestItemId(chestType);
            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("chests", itemId);
            if (catalogItem?.CustomData != null)
            {
                JsonObject json = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);
                if (json.ContainsKey(CHEST_CONTAINER_PURCHASE_COST_KEY))
                {
                    return Convert.ToInt32(json[CHEST_CONTAINER_PURCHASE_COST_KEY]);
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the first virtual currency price in the dictionary's key order. When the catalog
        /// item or any price is missing, it logs an error and returns the fixed fallback.
        /// </summary>
        public static int PurchaseCostOfChipChest()
        {
            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("chests", "Chest_Shop_Chip");
            if (catalogItem != null)
            {
                var priceDict = catalogItem.VirtualCurrencyPrices;
                List<string> keys = new List<string>(priceDict.Keys);
                if (keys.Count > 0)
                {
                    return (int)priceDict[keys[0]];
                }
            }
            Debug.LogErrorPlayFab("Don't find price of chip[ chest!");
            return 500;
        }

        /// <summary>
        /// Maps each chest type to its catalog item id. Any type not listed falls back to
        /// "Chest_basic".
        /// </summary>
        public static string ChestTypeToChestItemId(ChestType chestType)
        {
            switch (chestType)
            {
                case ChestType.ChestBasic:
                {
                    return "Chest_basic";
                }
                case ChestType.ChestGold:
                {
                    return "Chest_basic-gold";
                }
                case ChestType.ChestHats:
                {
                    return "Chest_hats";
                }
                case ChestType.ChestSocial:
                {
                    return "Chest_social";
                }
                case ChestType.ChestUpgrades:
                {
                    return "Chest_upgrades";
                }
                case ChestType.ChestWeaponSkins:
                {
                    return "Chest_weaponSkins";
                }
                case ChestType.Chest_All_In_Common:
                {
                    return "Chest_AllIn-Common";
                }
                case ChestType.Chest_All_In_Rare:
                {
                    return "Chest_AllIn-Rare";
                }
                case ChestType.Chest_All_In_Epic:
                {
                    return "Chest_AllIn-Epic";
                }
            }
            return "Chest_basic";
        }

        /// <summary>
        /// Refreshes the timed chest state from CloudScript. No callback is taken: success updates
        /// the static fields through ParseTimeChest, and failures are only logged or handed to the
        /// shared error handler.
        /// </summary>
        protected static void UpdateTimeChest()
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = "updateChests";
            request.SpecificRevision = 782;
            Action<ExecuteCloudScriptResult> OnSuccess = ( ExecuteCloudScriptResult result ) =>
                {
                    try
                    {
                        Debug.LogPlayFab(result.FunctionResult);
                        // Here USERDATA_NEXT_TIME_CHEST is unwrapped once before ParseTimeChest
                        // reads the same key again.
                        ParseTimeChest(PlayFabSimpleJson.DeserializeObject<JsonObject>((result.FunctionResult as JsonObject)[USERDATA_NEXT_TIME_CHEST].ToString()));
                    }
                    catch (Exception e)
                    {
                        Debug.LogErrorPlayFab("UpdateTimeChest parse: " + result.FunctionResult + " || " + e);
                    }
                };
            Action<PlayFabError> OnFailure = (PlayFabError error) =>
                {
                    PlayFabErrorCtrl.onError(error);
                };
            PlayFabClientAPI.ExecuteCloudScript(request, OnSuccess, OnFailure);
        }

        /// <summary>
        /// Sets nextTimeChestIn from a millisecond timestamp under USERDATA_NEXT_TIME_CHEST,
        /// updates TimeChestsCount only when "Count" is present, and then raises
        /// onChestsUpdate(true). It throws if Results is not a JsonObject or lacks the timestamp
        /// key.
        /// </summary>
        protected static void ParseTimeChest(object Results)
        {
            JsonObject jsonObject = Results as JsonObject;
            object nextTimeChest = jsonObject[USERDATA_NEXT_TIME_CHEST];
            nextTimeChestIn = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(Convert.ToInt64(nextTimeChest));
            if (jsonObject.ContainsKey("Count"))
            {
                TimeChestsCount = int.Parse(jsonObject["Count"].ToString());
            }
            onChestsUpdate?.Invoke(true);
        }

        /// <summary>
        /// Subscribing OnEnable to onLoadBasic restarts the refresh loop each time basic data
        /// loads, so a refresh runs right after login data arrives.
        /// </summary>
        private void Awake()
        {
            PlayFabCtrl.onLoadBasic += OnEnable;
        }

        /// <summary>
        /// The handler is removed here because onLoadBasic is static and would otherwise keep
        /// calling into a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            PlayFabCtrl.onLoadBasic -= OnEnable;
        }

        private void OnEnable()
        {
            // Stopping first keeps only one refresh loop running when OnEnable is reached both
            // from Unity and from onLoadBasic.
            StopAllCoroutines();
            StartCoroutine(UpdateCoroutine());
        }

        private System.Collections.IEnumerator UpdateCoroutine()
        {
            // One refresh runs right away and then one every TIME_CHEST_UPDATE_FREQUENCY seconds.
            // While logged out, ticks are skipped but the loop keeps waiting.
            if (PlayFabCtrl.IsLogged)
            {
                UpdateTimeChest();
            }
            while (true)
            {
                yield return new UnityEngine.WaitForSeconds(TIME_CHEST_UPDATE_FREQUENCY);
                if (PlayFabCtrl.IsLogged)
                {
                    UpdateTimeChest();
                }
            }
        }
    }
}
