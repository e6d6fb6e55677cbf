/*
 * Holds the player's PlayFab inventory snapshot and serves it to the other backend controllers.
 * UpdateInventory fetches the inventory, replaces the snapshot and has SplitInventory pass it to
 * the per-category controllers, then raises onUpdateInventory and calls back. Crafting,
 * calibrating, upgrading and collectible creation call their category controller first, and most
 * then refresh the inventory so the category views match the server. It also decides whether an
 * item exceeds its catalog MaxCountLimit, counting amounts still in workshop production.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.PlayFab.Structures;
using SolleTia.BackEnd.Inventory;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using PlayFab.Json;
using Shared.Models;
using UI.UGUI;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public class PlayFabInventoryCtrl
    {
        /// <summary>
        /// Class strings compared with ItemInstance.ItemClass to route items to their category
        /// controllers.
        /// </summary>
        public const string ITEM_CLASS_GUN_PERK_UPGRADE = "GunPerk";
        public const string ITEM_CLASS_GUN_UPGRADE = "GunUpgrade";
        public const string ITEM_CLASS_CONSUMABLE_ITEM = "ConsumItem";
        public const string ITEM_CLASS_GUN_OLD = "guns";
        public const string ITEM_CLASS_GUN = "Gun";
        public const string ITEM_CLASS_CHARACTERS = "character";
        public const string ITEM_CLASS_CLOTHES = "clothes";
        public const string ITEM_CLASS_CHARACTERS_PREMIUM = "characterPremium";
        public const string ITEM_CLASS_CHEST_TOKEN = "ChestToken";
        public const string ITEM_CLASS_CHEST_CONTAINER = "chest";

        /// <summary>
        /// Catalog tags and a method name shared with other controllers; this class does not read
        /// them itself.
        /// </summary>
        public const string CATALOG_TAG_OBSOLETE = "obsolete";
        public const string CATALOG_TAG_EXCHANGE = "exchange";
        public const string CATALOG_TAG_CHEST_AUTO_OPEN = "autoOpen";

        public const string BUY_CHARACTERS_METHOD = "buyCharacters";

        /// <summary>
        /// Replaced, not changed in place, on each successful fetch, so a list read earlier keeps
        /// the older contents.
        /// </summary>
        private static List<ItemInstance> _inventorySnapshot = new List<ItemInstance>();
        public static List<ItemInstance> InventorySnapshot => _inventorySnapshot;
        public static Action onUpdateInventory;
        public delegate void CraftCallBack(bool result, InGameGunModel craftedGun);

        #region Static

        /// <summary>
        /// Matches on catalog ItemId and returns the first instance; other instances of the same
        /// item are not seen.
        /// </summary>
        public static ItemInstance GetItemById(string itemId)
        {
            foreach (var item in _inventorySnapshot)
            {
                if (item.ItemId == itemId)
                    return item;
            }

            return null;
        }

        public static ItemInstance GetItemByInstanceId(string itemInstanceId)
        {
            foreach (var item in _inventorySnapshot)
            {
                if (item.ItemInstanceId == itemInstanceId)
                    return item;
            }

            return null;
        }

        public static bool ConstainsItemId(string itemId)
        {
            return _inventorySnapshot.Find((obj) => obj.ItemId == itemId) != null;
        }

        /// <summary>
        /// Looks the item up by instance ID, not catalog ID, and adds count to RemainingUses
        /// locally, so a negative count subtracts. If RemainingUses is null it stays null.
        /// </summary>
        public static bool ChangeItemsCount(string itemId, int count)
        {
            ItemInstance item = GetItemByInstanceId(itemId);

            if (item == null)
                return false;
            
            item.RemainingUses += count;
            return true;
        }

        public static List<ItemInstance> GetItemsByClass(string itemClass)
        {
            return _inventorySnapshot.FindAll((obj) => obj.ItemClass == itemClass);
        }
        
        /// <summary>
        /// Matches items whose class equals any of the given classes.
        /// </summary>
        public static List<ItemInstance> GetItemsByClass(params string[] itemClasses)
        {
            return _inventorySnapshot.FindAll((obj) => itemClasses.Contains(obj.ItemClass));
        }
        
        #endregion

        #region Gun Properties

        public static int CountOfGuns => PlayFabInventoryGuns.CountOfGuns;

        public static List<ItemInstance> GunUpgrades => PlayFabInventoryGunUpgrades.GunUpgrades;

        public static bool HasPerks
        {
            get { return GunUpgrades.Count > 0; }
        }

        public static ItemInstance GetUpgrade(string instanceId)
        {
            return PlayFabInventoryGunUpgrades.GetUpgrade(instanceId);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates the inventory.
        /// </summary>
        /// <param name="callBack">Result inventory downloaded or no</param>
        public static void UpdateInventory(Action<bool> callBack = null)
        {
            // Records the fetch result on PlayFabBasicLoader before passing it on; the error
            // argument is not used.
            var newInventoryCallback = new PlayFabCtrl.CallBackWithPFEeeror((result, error) =>
            {
                PlayFabBasicLoader.Instance.InventoryResult = result;
                callBack?.Invoke(result);
            });

            UpdateInventory(true, newInventoryCallback);
        }
        
        /// <summary>
        /// Updates the inventory.
        /// </summary>
        /// <param name="callBack">Result inventory downloaded or no</param>
        public static void UpdateInventoryWithoutChestContainers(Action<bool> callBack = null)
        {
            // Same as UpdateInventory but skips the chest container refresh in SplitInventory.
            var newInventoryCallback = new PlayFabCtrl.CallBackWithPFEeeror((result, error) =>
            {
                PlayFabBasicLoader.Instance.InventoryResult = result;
                callBack?.Invoke(result);
            });

            UpdateInventory(false, newInventoryCallback);
        }

        /// <summary>
        /// On failure the snapshot is left as it was and the callback gets false. In both branches
        /// the error argument passed on is null.
        /// </summary>
        public static void UpdateInventory(bool updateChestContainers, PlayFabCtrl.CallBackWithPFEeeror callBack)
        {
            var request = new GetUserInventoryRequest();

            var success = new Action<GetUserInventoryResult>(result =>
            {
                _inventorySnapshot = result.Inventory;
                
                // Splitting runs before onUpdateInventory so listeners already see the updated
                // category views.
                SplitInventory(updateChestContainers);
                onUpdateInventory?.Invoke();

                callBack?.Invoke(true, null);
            });

            var failure = new Action<PlayFabError>(error =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack?.Invoke(false, null);
            });

            PlayFabClientAPI.GetUserInventory(request, success, failure);
        }
        

        /// <summary>
        /// Feeds the snapshot to each category controller in turn. An exception is logged and skips
        /// the remaining steps, yet UpdateInventory still reports success.
        /// </summary>
        protected static void SplitInventory(bool updateChestContainers)
        {
            try
            {
                PlayFabInventoryGuns.SplitGuns(_inventorySnapshot);
                PlayFabInventoryGunUpgrades.SplitGunUpgrades(_inventorySnapshot);

                if (updateChestContainers)
                {
                    PlayFabChestsCtrl.UpdateChestContainersInfo();
                }

                PlayFabEmoticonesCtrl.SplitEmoticones(_inventorySnapshot);
                PlayFabCharacterCtrl.SplitAvailableCharacters(_inventorySnapshot);
                PlayFabPremiumCtrl.FindAndApplyPremiums();
                PlayFabInventoryConsumableItems.SplitItems(_inventorySnapshot);
                PlayFabInventoryClothes.SplitClothes(_inventorySnapshot);
            }
            catch (Exception e)
            {
                Debug.LogError("SplitInventory: " + e);
            }
        }


        /// <summary>
        /// Crafts the gun (alache)
        /// </summary>
        /// <param name="gunName">Gun name.</param>
        public static void CraftGun(string gunName, CraftCallBack callBack)
        {
            // Success needs a successful purchase that returns at least one item; the first
            // returned instance is then looked up as a gun. Failure passes an empty
            // InGameGunModel, not null.
            var callBackPurchase = new PlayFabPurchaseCtrl.PurchaseCallBack((result, items, error) =>
            {
                if (result && items != null && items.Count > 0)
                {
                    var craftedGun = PlayFabInventoryGuns.GetGun(items[0].ItemInstanceId);

                    callBack?.Invoke(true, craftedGun);
                    return;
                }

                callBack?.Invoke(false, new InGameGunModel());
            });

            CatalogItem gunForCraft = PlayFabCatalogsCtrl.FindCatalogItem(gunName);
            PlayFabPurchaseCtrl.PurchaseItem(gunForCraft, callBackPurchase);
        }


        /// <summary>
        /// Fails at once with an empty model when no gun instance exists for the class, without
        /// calling the guns controller.
        /// </summary>
        public static void CalibratetGun(string gunClass, PlayFabInventoryGuns.CalibrateCallBack callBack)
        {
            string gunItemInstanceId = PlayFabInventoryGuns.GetGunInstanceId(gunClass);

            if (string.IsNullOrEmpty(gunItemInstanceId))
            {
                callBack.Invoke(false, new InGameGunModel());
                return;
            }

            PlayFabInventoryGuns.CalibratetGun(gunClass, callBack);
        }

        /// <summary>
        /// The apply result is not checked. The inventory is always refreshed, and success depends
        /// on whether the refreshed inventory contains the gun.
        /// </summary>
        public static void ApplyCalibratetGun(string gunItemInstanceId, CraftCallBack callBack)
        {
            var inventorycCallBack = new Action<bool>(result =>
            {
                var inventoryCallBackLocal = new Action<bool>(inventoryResult =>
                {
                    if (inventoryResult)
                    {
                        try
                        {
                            if (PlayFabInventoryGuns.ContainsGun(gunItemInstanceId))
                            {
                                callBack?.Invoke(true, PlayFabInventoryGuns.GetGun(gunItemInstanceId));
                                return;
                            }

                            Debug.LogError("Cant find Calibrated gun in inventory! " + gunItemInstanceId);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("Calibrating error: " + e);
                        }
                    }

                    callBack?.Invoke(false, PlayFabInventoryGuns.GetGun(gunItemInstanceId));
                });

                UpdateInventory(inventoryCallBackLocal);
            });

            PlayFabInventoryGuns.ApplyCalibrateGun(gunItemInstanceId, inventorycCallBack);
        }
        
        
        public static void UpdateCharacters(string[] charactersIds)
        {
        }


        /// <summary>
        /// On success the caller's callback gets the result of the inventory refresh. User info is
        /// updated at the same time with no callback.
        /// </summary>
        public static void UpgardeGun(string gunClass, string gradeItemInstanceId, int slotIndex, Action<bool> callBack)
        {
            var upgradeCallBack = new Action<bool>(result =>
            {
                if (result)
                {
                    UpdateInventory(callBack);
                    PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true);
                }
                else
                {
                    callBack?.Invoke(false);
                }
            });

            string gunId = PlayFabInventoryGuns.GetGunInstanceId(gunClass);
            PlayFabInventoryGunUpgrades.UpgardeGun(gunId, gradeItemInstanceId, slotIndex, upgradeCallBack);
        }

        /// <summary>
        /// A created item is only reported once the inventory has been refreshed to include it.
        /// </summary>
        public static void CreateCollectibleItem(string partsItemId, Action<bool> callBack)
        {
            var createItemCallBack = new Action<bool>(result =>
            {
                if (result)
                {
                    UpdateInventory(callBack);
                }
                else
                {
                    callBack?.Invoke(false);
                }
            });

            PlayFabInventoryClothes.CreateCollectibleItem(partsItemId, createItemCallBack);
        }

        /// <summary>
        /// Uses the catalog entry matching the instance's catalog version; without CustomData the
        /// item has no limit, so the result is false.
        /// </summary>
        public static bool HasExcessParts(ItemInstance itemInstance)
        {
            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(itemInstance.CatalogVersion, itemInstance.ItemId);
            if (catalogItem?.CustomData == null) return false;
            
            return HasExcessParts(itemInstance, catalogItem);
        }

        /// <summary>
        /// Проверяет, не больше ли допустимого кол-ва запчастей данной машины. 
        /// </summary>
        /// <param name="catalogItem">CatalogItem.</param>
        public static bool HasExcessParts(CatalogItem catalogItem)
        {
            // Checks the first inventory instance of this catalog item; with none owned the result
            // is false.
            if (catalogItem?.CustomData == null) return false;
            var itemInstance = GetItemById(catalogItem.ItemId);
            if (itemInstance == null) return false;
            return HasExcessParts(itemInstance, catalogItem);
        }

        /// <summary>
        /// Example: limit 5, RemainingUses 4 and 2 more in workshop progress gives 6 &gt; 5, so
        /// true. A null RemainingUses makes the total null and the result false.
        /// </summary>
        private static bool HasExcessParts(ItemInstance itemInstance, CatalogItem catalogItem)
        {
            var count = GetInventoryItemPartsLimit(catalogItem);
            var productionItemCount =
                PlayFabWorkshopCtrl.PlayerData.Progress.Sum(item => item.ItemId == itemInstance.ItemId ? item.Amount : 0);
            var totalCount = itemInstance.RemainingUses + productionItemCount;
            return totalCount != null && totalCount.GetValueOrDefault() > count;
        }

        /// <summary>
        /// MaxCountLimit may be stored as a string or as a number. A missing key gives
        /// int.MaxValue, so the item can never exceed it, and a non-numeric value makes int.Parse
        /// throw.
        /// </summary>
        public static int GetInventoryItemPartsLimit(CatalogItem catalogItem)
        {
            var customData = PlayFabSimpleJson.DeserializeObject<JsonObject>(catalogItem.CustomData);
            if (!customData.ContainsKey("MaxCountLimit")) return int.MaxValue;
            var limit = customData["MaxCountLimit"];
            return int.Parse(limit as string ?? limit.ToString());
        }

        /// <summary>
        /// These members only forward to the obsolete-item seller and the old-gun converter.
        /// </summary>
        public static bool HasObsoleteItems()
        {
            return PlayFabInventoryObsoleteSaler.HasObsoleteItems();
        }

        public static void SellObsoleteItems(Action<bool> callBack)
        {
            PlayFabInventoryObsoleteSaler.SellObsoleteItems(callBack);
        }

        public static bool HasOldGunsForConvert()
        {
            return PlayFabInventoryGunsConverter.HasGunsToConvert();
        }

        public static void ConvertOldGuns(Action<bool> callBack)
        {
            PlayFabInventoryGunsConverter.ConvertGuns(callBack);
        }
        #endregion
    }
}
