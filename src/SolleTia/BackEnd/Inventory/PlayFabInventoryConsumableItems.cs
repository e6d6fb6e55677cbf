/*
 * Keeps the consumable-class items from the latest inventory snapshot and answers lookups by
 * catalog ItemId, each using the first matching instance. ConsumeItem sends a consume request for
 * one use and adjusts the local list at once, without waiting for the server's answer.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using PlayFab.Json;

namespace SolleTia.BackEnd.Inventory
{
    public static class PlayFabInventoryConsumableItems
    {
        public const string DEFAULT_CONSUMABLE = "CI-Heal";
        public const string DEFAULT_CONSUMABLE_2 = "CI-Rokets";

        /// <summary>
        /// Cleared and refilled by SplitItems on each inventory refresh; ConsumeItem also changes
        /// it between refreshes.
        /// </summary>
        private static List<ItemInstance> items = new List<ItemInstance>();
        public static List<ItemInstance> Items => items;

        public static ItemInstance GetItem(string itemId)
        {
            foreach (var item in items)
            {
                if (item.ItemId == itemId)
                    return item;
            }

            return null;
        }

        public static void SplitItems(List<ItemInstance> inventorySnapshot)
        {
            items.Clear();

            foreach (var item in inventorySnapshot)
            {
                if (ValidateItem(item))
                {
                    items.Add(item);
                }
            }
        }

        public static bool HasItem(string itemId)
        {
            return GetItem(itemId) != null;
        }

        public static int ItemCount(string itemId)
        {
            var item = GetItem(itemId);
            if (item == null)
                return 0;

            // An item with no RemainingUses value counts as zero.
            return item.RemainingUses ?? 0;
        }

        /// <summary>
        /// Gives 3 for every item ID; the argument is not used.
        /// </summary>
        public static int MaxItemsPerSession(string itemId)
        {
            return 3;
        }

        /// <summary>
        /// Returns true once the request is sent. A server failure only reaches PlayFabErrorCtrl,
        /// and the local change is not undone.
        /// </summary>
        public static bool ConsumeItem(string itemId)
        {
            var item = GetItem(itemId);
            if (item == null)
                return false;

            var consumeRequest = new ConsumeItemRequest()
            {
                ItemInstanceId = item.ItemInstanceId,
                ConsumeCount = 1
            };

            var successCallback = new Action<ConsumeItemResult>(result => { });

            var failureCallback = new Action<PlayFabError>(error => { PlayFabErrorCtrl.onError(error); });

            PlayFabClientAPI.ConsumeItem(consumeRequest, successCallback, failureCallback);

            // Example: 2 uses drop to 1; with 1 use the item is removed, so HasItem then returns
            // false.
            if (item.RemainingUses.Value > 1)
                --item.RemainingUses;
            else
                items.Remove(item);

            return true;
        }

        /// <summary>
        /// Skips null entries and anything not of the consumable item class.
        /// </summary>
        private static bool ValidateItem(ItemInstance item)
        {
            if (item == null)
                return false;

            if (item.ItemClass != PlayFabInventoryCtrl.ITEM_CLASS_CONSUMABLE_ITEM)
                return false;

            return true;
        }
    }
}
