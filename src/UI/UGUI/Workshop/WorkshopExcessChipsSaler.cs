/*
 * Sells surplus PersonalChip items each time the inventory update event fires; the static
 * constructor subscribes on first use of the class. Matching instance ids are queued, and a
 * coroutine sends them in batches of at most eight, waiting for each sale callback before sending
 * the next batch. After a successful final batch, user info and inventory are refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using SolleTia.BackEnd;
using PlayFab.ClientModels;

namespace UI.UGUI.Workshop
{
	public static class WorkshopExcessChipsSaler
	{
		private const int MAX_SELL_ITEMS_COUNT = 8;
		/// <summary>
		/// Static, so every running sale coroutine shares them.
		/// </summary>
		private static bool sellingInProgress;
		private static bool sellingFinished;

		static WorkshopExcessChipsSaler()
		{
			PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
		}
		
		private static void OnUpdateInventory()
		{
			CheckIfNeedSellChipsExcessParts();
		}

		public static void CheckIfNeedSellChipsExcessParts()
		{
			Queue<string> itemInstanceIdsForSell = new Queue<string>();
			List<ItemInstance> inventorySnapshot = PlayFabInventoryCtrl.InventorySnapshot;
			foreach (var itemInstance in inventorySnapshot)
			{
				if (itemInstance.ItemClass != "PersonalChip")
				{
					continue;
				}

				if (PlayFabInventoryCtrl.HasExcessParts(itemInstance))
				{
					itemInstanceIdsForSell.Enqueue(itemInstance.ItemInstanceId);
				}
			}

			SharedSingletons.CoroutinesController.StartSimpleCoroutine(SellExcessChipsCoroutine(itemInstanceIdsForSell));
		}

		private static IEnumerator SellExcessChipsCoroutine(Queue<string> itemInstanceIdsForSell)
		{
			if (itemInstanceIdsForSell.Count <= 0)
			{
				yield break;
			}

			while (true)
			{
				while (sellingInProgress)
				{
					yield return null;
				}

				// The batch size is the smaller of the remaining count and eight, so 19 ids go out
				// as 8, 8 and 3.
				int arrayLength = itemInstanceIdsForSell.Count < MAX_SELL_ITEMS_COUNT
					? itemInstanceIdsForSell.Count
					: MAX_SELL_ITEMS_COUNT;
				string[] sellItemsArray = new string[arrayLength];
				for (int i = 0; i < arrayLength; i++)
				{
					sellItemsArray[i] = itemInstanceIdsForSell.Dequeue();
				}

				sellingInProgress = true;
				PlayFabPurchaseCtrl.SellExcessParts(sellItemsArray, SellItemsCallback);

				if (itemInstanceIdsForSell.Count == 0)
				{
					// Tells the callback that this was the last batch.
					sellingFinished = true;
					yield break;
				}
			}
		}

		private static void SellItemsCallback(bool result)
		{
			sellingInProgress = false;

			if (result && sellingFinished)
			{
				PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true);
				PlayFabInventoryCtrl.UpdateInventory();
				sellingFinished = false;
			}
		}
	}
}
