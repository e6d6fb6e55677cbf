/*
 * Keeps a cached list of the player's gun-perk items taken from an inventory snapshot, and asks a
 * server CloudScript to apply one of them to a gun. SplitGunUpgrades has to run with a fresh
 * snapshot before GunUpgrades or GetUpgrade return anything useful, because the list starts empty
 * and is rebuilt from scratch on each call. When the server answers "OK", UpgardeGun uses
 * CalculatePrice to report the spent soft currency. It then drops the consumed upgrade from the
 * cached list, so it disappears without a new snapshot.
 */
namespace SolleTia.BackEnd.Inventory
{
	using System;
	using System.Collections.Generic;
	using Core.Metrica;
	using PlayFab;
	using PlayFab.ClientModels;
	using PlayFab.Json;
	using UnityEngine;

	public static class PlayFabInventoryGunUpgrades
	{
		public static List<ItemInstance> GunUpgrades
		{
			get { return gunUpgrades; }
		}

		/// <summary>
		/// Linear search by instance id; returns null when nothing matches, which includes any call
		/// before the first SplitGunUpgrades.
		/// </summary>
		public static ItemInstance GetUpgrade(string instanceId)
		{
			foreach (var itemInstance in gunUpgrades)
			{
				if (itemInstance.ItemInstanceId == instanceId)
				{
					return itemInstance;
				}
			}

			return null;
		}

		public static void SplitGunUpgrades(List<ItemInstance> inventorySnapshot)
		{
			// The cache is cleared first, so an empty snapshot leaves it empty rather than keeping
			// stale perks.
			gunUpgrades.Clear();

			foreach (var gunPerkItem in inventorySnapshot)
			{
				if (ValidateGunUpgrade(gunPerkItem))
				{
					gunUpgrades.Add(gunPerkItem);
				}
			}
		}

		/// <summary>
		/// Keeps only non-null items whose ItemClass is exactly "GunPerk"; the comparison is
		/// case-sensitive.
		/// </summary>
		private static bool ValidateGunUpgrade(ItemInstance item)
		{
			if (item == null)
			{
				return false;
			}

			if (item.ItemClass != "GunPerk")
			{
				return false;
			}

			return true;
		}

		public const string PRICE = "Price";
		/// <summary>
		/// Looks the item up in the "chests" catalog and returns 0 if it is absent; otherwise
		/// parses CustomData as JSON and converts its "Price" field, so {"Price": 150} gives 150.
		/// </summary>
		public static int CalculatePrice(string UpgradeItemId)
		{
			var item = PlayFabCatalogsCtrl.GetCatalogItem("chests", UpgradeItemId);
			if(item == null)
			{
				return 0;
			}
			var json = JsonWrapper.DeserializeObject<JsonObject>(item.CustomData);
			return Convert.ToInt32(json[PRICE]);
		}

		public static void UpgardeGun(string gunItemInstanceId, string gradeItemInstanceId, int slotIndex, Action<bool> callBack)
		{
			var gradeInctance = PlayFabInventoryCtrl.GetUpgrade(gradeItemInstanceId);
			// Only a null or empty gun id fails up front; the callback then gets false and no
			// request is sent.
			if(string.IsNullOrEmpty(gunItemInstanceId))
			{
				callBack?.Invoke(false);
				return;
			}
			var request = new ExecuteCloudScriptRequest()
			{
				FunctionName = "upgradeGun",
				FunctionParameter = new
				{
					gunItemId = gunItemInstanceId,
					gradeItemId = gradeItemInstanceId,
					ChosenSlotIndex = slotIndex
				},
			};
			Action<ExecuteCloudScriptResult> onResult = result =>
			{
				// Any exception while reading the result, such as a FunctionResult that is not a
				// JsonObject, lands in the catch and reports false.
				try
				{
					var json = result.FunctionResult as JsonObject;
					var resultStr = json["status"] as string;

					if (resultStr == "OK")
					{
						// The price is negated so the metrics event records currency spent.
						Metrica.ReportEventSoftCurrency(- CalculatePrice(gradeInctance.ItemId), gradeInctance.ItemId, Metrica.CurrencyCategory.CALIBRATE, new string[] { "Calibrate/Upgrade", PlayFabInventoryGuns.GetGun(gunItemInstanceId).Prototype });
						
						
						// Removing the upgrade locally keeps the cache in step with the server
						// until the next SplitGunUpgrades.
						for (var i = 0; i < gunUpgrades.Count; i++)
						{
							if (gunUpgrades[i].ItemInstanceId == gradeItemInstanceId)
							{
								gunUpgrades.RemoveAt(i);
								i--;
								break;
							}
						}

						callBack?.Invoke(true);
					}
					else
					{
						callBack?.Invoke(false);
						Debug.LogError(result.FunctionResult);
					}
				}
				catch (Exception ex)
				{
					callBack?.Invoke(false);
					Debug.LogError("UpgardeGun parse: " + result.FunctionResult + " || " + ex);
				}
			};
			Action<PlayFabError> onError = error =>
			{
				callBack?.Invoke(false);
				PlayFabErrorCtrl.onError(error);
			};

			PlayFabClientAPI.ExecuteCloudScript(request, onResult, onError);
		}


		/// <summary>
		/// Filled only by SplitGunUpgrades and shrunk only by a successful UpgardeGun; shared by
		/// every static member here.
		/// </summary>
		private static List<ItemInstance> gunUpgrades = new List<ItemInstance>();
	}
}
