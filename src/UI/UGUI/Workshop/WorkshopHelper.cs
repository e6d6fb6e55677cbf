/*
 * Workshop data helpers. They build the slot list with unlock levels from settings and derive an
 * in-production item's state from server time. They also read the workshopInfo block from a
 * catalog item's custom data JSON, to parse it or to decide whether the item is producible in this
 * game version.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.PlayFab.Structures;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace UI.UGUI.Workshop
{
	public static class WorkshopHelper
	{
		public static List<WorkshopSlotForLevel> GetSlotsByLevels(this WorkshopSettings settings)
		{
			int slotIndex = 0;
			List<WorkshopSlotForLevel> result = new List<WorkshopSlotForLevel>();
			// Premium users get PremiumSlots extra slots at level 0. Example: BaseSlots 2,
			// PremiumSlots 1, a premium user and one level entry {Level 3, SlotsUnlocked 2} give
			// slots 0 to 2 at level 0 and slots 3 and 4 at level 3.
			int baseSlots = settings.BaseSlots + (PlayFabPremiumCtrl.UserHasPremium() ? settings.PremiumSlots : 0);
			for (var i = 0; i < baseSlots; i++)
			{
				result.Add(new WorkshopSlotForLevel(slotIndex, 0));
				slotIndex++;
			}

			foreach (WorkshopSettings.WorkshopLevelInfo workshopLevelInfo in settings.Levels)
			{
				for (var i = 0; i < workshopLevelInfo.SlotsUnlocked; i++)
				{
					result.Add(new WorkshopSlotForLevel(slotIndex, workshopLevelInfo.Level));
					slotIndex++;
				}
			}

			return result;
		}

		public static WorkshopHandlerState GetProducedItemState(
			this WorkshopPlayerData.InProductionItemInfo inProductionItem)
		{
			// No ready time yields InProductionReady; a ready time at or before server time yields
			// Produced.
			if (inProductionItem.ReadyTime != null)
			{
				DateTime readyTime = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(inProductionItem.ReadyTime.Value);

				if (PlayFabCtrl.ServerTime >= readyTime)
				{
					return WorkshopHandlerState.Produced;
				}

				CatalogItem catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(inProductionItem.CatalogName, inProductionItem.ItemId);
				WorkshopItemInfo itemInfo = ParseWorkshopItemInfo(catalogItem);
				if (itemInfo == null)
				{
					return WorkshopHandlerState.InProduction;
				}
				// Example: with TimeSeconds 600, an item ready in 900 seconds is InProductionReady
				// and one ready in 300 seconds is InProduction. An item without workshop info
				// counts as InProduction.
				TimeSpan productionTime = new TimeSpan(0, 0, itemInfo.TimeSeconds);
				// If the time remaining is longer than one full production run, the item is still
				// waiting behind another one.
				if (readyTime - PlayFabCtrl.ServerTime > productionTime)
				{
					return WorkshopHandlerState.InProductionReady;
				}

				return WorkshopHandlerState.InProduction;
			}

			return WorkshopHandlerState.InProductionReady;
		}

		public static WorkshopItemInfo ParseWorkshopItemInfo(CatalogItem catalogItem)
		{
			if (catalogItem?.CustomData != null)
			{
				JsonObject customData = PlayFabSimpleJson.DeserializeObject<JsonObject>(catalogItem.CustomData);

				if (customData != null && customData.ContainsKey("workshopInfo"))
				{
					// The sub-object is serialised back to a string so it can be deserialised into
					// the typed WorkshopItemInfo. Null is returned when there is no custom data or
					// no workshopInfo key.
					string workshopInfoJson = PlayFabSimpleJson.SerializeObject(customData["workshopInfo"]);
					return PlayFabSimpleJson.DeserializeObject<WorkshopItemInfo>(workshopInfoJson);
				}
			}

			return null;
		}

		public static bool ValidateCatalogItem(this CatalogItem catalogItem)
		{
			// Valid only with the producible tag and a workshopInfo block, and, if MinVersion is
			// present, only when PhotonNet.ValidateGameVersion accepts it. A null item or missing
			// custom data gives false.
			bool isProducible = catalogItem?.Tags?.Contains("producible") ?? false;
			if (catalogItem?.CustomData != null)
			{
				JsonObject customData = PlayFabSimpleJson.DeserializeObject<JsonObject>(catalogItem.CustomData);

				bool isGameVersionCorrent = true;

				if (customData.ContainsKey("MinVersion"))
				{
					isGameVersionCorrent = PhotonNet.ValidateGameVersion(customData["MinVersion"] as string);
				}

				return isProducible && isGameVersionCorrent && customData.ContainsKey("workshopInfo");
			}

			return false;
		}
	}
}
