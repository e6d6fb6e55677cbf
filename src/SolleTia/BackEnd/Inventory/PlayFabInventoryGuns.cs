/*
 * Turns "Gun" items from a PlayFab inventory snapshot into InGameGunModel objects keyed by item
 * instance id, and wraps the CloudScript calls that calibrate a gun, apply a calibration and sell
 * a gun. GunData parses per-instance custom data: stat ratios and durability come from the
 * "GunData" JSON, and perk slots and active perks come from "GunPerksData". Defaults fill in when
 * either is missing. SplitGuns must run before any lookup, because the dictionary is rebuilt from
 * scratch from each snapshot. CalibratetGun returns a new model built from the server's
 * "CalibrateGunData" without touching the cache. ApplyCalibrateGun sends a separate request and
 * reports only success or failure.
 */
namespace SolleTia.BackEnd.Inventory
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using PlayFab;
	using PlayFab.ClientModels;
	using PlayFab.Json;
	using Shared.Models;
	using UnityEngine;

	public class PlayFabInventoryGuns
	{
		/// <summary>
		/// Read-only view of one gun instance's stats; setters are private, so only the constructor
		/// or CreateCalibrateGun fill it.
		/// </summary>
		public struct GunData
		{
			public const int DEFAULT_PERKS_COUNT = 2;
			public const int DEFAULT_DURABILITY = 100;

			private const string CUSTOM_DATA_GUN_DATA = "GunData";
			private const string CUSTOM_DATA_DAMAGE = "damage";
			private const string CUSTOM_DATA_RELOADING = "reload";
			private const string CUSTOM_DATA_CLIP_SIZE = "clip";
			private const string CUSTOM_DATA_DURABILITY = "durability";
			private const string CUSTOM_DATA_GUN_PERKS_COUNT = "perksCount";
			private const string CUSTOM_DATA_GUN_PERKS_LIST = "perksList";

			private const string CUSTOM_DATA_GUN_PERKS_DATA = "GunPerksData";

			private const string CUSTOM_DATA_GUN_PERKS_NAMES = "N";
			private const string CUSTOM_DATA_GUN_PERKS_EXPIRATION = "E";

			public GunData(ItemInstance gunInstance)
				: this()
			{
				InstanceId = gunInstance.ItemInstanceId;
				Id = gunInstance.ItemId;

				JsonObject gunData = gunInstance.CustomData != null && gunInstance.CustomData.ContainsKey(CUSTOM_DATA_GUN_DATA)
					? JsonWrapper.DeserializeObject<JsonObject>(gunInstance.CustomData[CUSTOM_DATA_GUN_DATA])
					: null;

				JsonObject gunPerksData = gunInstance.CustomData != null && gunInstance.CustomData.ContainsKey(CUSTOM_DATA_GUN_PERKS_DATA)
					? JsonWrapper.DeserializeObject<JsonObject>(gunInstance.CustomData[CUSTOM_DATA_GUN_PERKS_DATA])
					: null;
				
				FillFromCustomData(gunData, gunPerksData);
			}

			/// <summary>
			/// Builds data from a bare JSON object instead of an ItemInstance; because perk data is
			/// null, the result always has PerksCount 2 and no active perks.
			/// </summary>
			public static GunData CreateCalibrateGun(string InstanceId, string Id, JsonObject gunData)
			{
				var result = new GunData();
				result.InstanceId = InstanceId;
				result.Id = Id;
				
				result.FillFromCustomData(gunData, null);
				return result;
			}

			public string InstanceId { get; private set; }
			public string Id { get; private set; }

			public float DamageRatio { get; private set; }
			public float ClipSizeRatio { get; private set; }
			public float ReloadingRatio { get; private set; }

			public int Durability { get; private set; }
			public int PerksCount { get; private set; }

			public PerkModel[] ActivePerks { get; private set; }


			/// <summary>
			/// Missing stat keys leave a ratio at 0, but a missing durability becomes 100 and a
			/// missing perk count becomes 2. For example, {"damage":1.2} gives DamageRatio 1.2,
			/// ReloadingRatio 0, ClipSizeRatio 0 and Durability 100.
			/// </summary>
			private void FillFromCustomData(JsonObject gunData, JsonObject gunPerksData)
			{
				if (gunData == null)
				{
					gunData = new JsonObject();
				}

				if (gunData.ContainsKey(CUSTOM_DATA_DAMAGE))
				{
					DamageRatio = Convert.ToSingle(gunData[CUSTOM_DATA_DAMAGE]);
				}

				if (gunData.ContainsKey(CUSTOM_DATA_RELOADING))
				{
					ReloadingRatio = Convert.ToSingle(gunData[CUSTOM_DATA_RELOADING]);
				}

				if (gunData.ContainsKey(CUSTOM_DATA_CLIP_SIZE))
				{
					ClipSizeRatio = Convert.ToSingle(gunData[CUSTOM_DATA_CLIP_SIZE]);
				}

				if (gunData.ContainsKey(CUSTOM_DATA_DURABILITY))
				{
					Durability = Convert.ToInt32(gunData[CUSTOM_DATA_DURABILITY]);
				}
				else
				{
					Durability = DEFAULT_DURABILITY;
				}

				if (gunPerksData != null && gunPerksData.ContainsKey(CUSTOM_DATA_GUN_PERKS_COUNT))
				{
					PerksCount = Convert.ToInt32(gunPerksData[CUSTOM_DATA_GUN_PERKS_COUNT]);
				}
				else
				{
					PerksCount = DEFAULT_PERKS_COUNT;
				}

				ActivePerks = ParcePerks(gunPerksData);
			}

			/// <summary>
			/// Perk names ("N") and expiration times ("E") are parallel arrays; a missing,
			/// non-array or empty entry yields an empty array, never null.
			/// </summary>
			private PerkModel[] ParcePerks(JsonObject jsonObject)
			{
				if (jsonObject == null || !jsonObject.ContainsKey(CUSTOM_DATA_GUN_PERKS_NAMES) ||
				    !jsonObject.ContainsKey(CUSTOM_DATA_GUN_PERKS_EXPIRATION))
				{
					return new PerkModel[0];
				}

				var namesArray = jsonObject[CUSTOM_DATA_GUN_PERKS_NAMES] as JsonArray;
				var expirationArray = jsonObject[CUSTOM_DATA_GUN_PERKS_EXPIRATION] as JsonArray;

				if (namesArray == null || expirationArray == null || namesArray.Count <= 0 || expirationArray.Count <= 0)
				{
					return new PerkModel[0];
				}

				// Unequal lengths are cut to the shorter one, so 3 names with 2 expirations give 2
				// perks.
				int namesCount = Mathf.Min(namesArray.Count, expirationArray.Count);

				List<PerkModel> resultPerks = new List<PerkModel>();
				for (int i = 0; i < namesCount; i++)
				{
					var perk = new PerkModel
					{
						Name = Convert.ToString(namesArray[i]),
						expirationDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(Convert.ToInt64(expirationArray[i])),
					};

					resultPerks.Add(perk);
				}

				return resultPerks.ToArray();
			}
		}

		/// <summary>
		/// Keyed by ItemInstanceId; SplitGuns is the only method that fills it.
		/// </summary>
		private static readonly Dictionary<string, InGameGunModel> _Guns = new Dictionary<string, InGameGunModel>();

		public static List<InGameGunModel> GetGuns()
		{
			// Returns a copy, so callers can change the list without affecting the cache.
			return new List<InGameGunModel>(_Guns.Values);
		}

		public static string[] AllPlayerGunClasses
		{
			get
			{
				return _Guns.Values.Select(gun => gun.Prototype).ToArray();
			}
		}

		public static List<string> GetGunIds()
		{
			return new List<string>(_Guns.Keys);
		}

		/// <summary>
		/// Matches on the model's GunId and returns the dictionary key, the instance id; returns an
		/// empty string when nothing matches.
		/// </summary>
		public static string GetInstanceIdByUniqueId(string uniqueId)
		{
			foreach (var keyPair in _Guns)
			{
				if (keyPair.Value.GunId == uniqueId)
				{
					return keyPair.Key;
				}

			}
			return string.Empty;
		}
		
		
		/// <summary>
		/// Общее количество оружия у пользователя
		/// </summary>
		public static int CountOfGuns
		{
			get { return _Guns.Count; }
		}
		/// <summary>
		/// Выбирает оружие из общего инвентаря
		/// </summary>
		public static void SplitGuns(List<ItemInstance> inventorySnapshot)
		{
			_Guns.Clear();
			foreach (var gunItem in inventorySnapshot)
			{
				if (ValidateGun(gunItem))
				{
					// Assigning by key means a repeated instance id keeps only the last item.
					_Guns[gunItem.ItemInstanceId] = new InGameGunModel(new GunData(gunItem));
				}
			}
		}

		public static bool ContainsGun(string itemInstanceId)
		{
			return _Guns.ContainsKey(itemInstanceId);
		}

		/// <summary>
		/// Unknown ids log an error and return a new empty model rather than null, so use
		/// ContainsGun to test for presence.
		/// </summary>
		public static InGameGunModel GetGun(string itemInstanceId)
		{
			if(_Guns.ContainsKey(itemInstanceId))
			{
				return _Guns[itemInstanceId];
			}
			Debug.LogError("Getting unnown GUN: " + itemInstanceId);
			return new InGameGunModel();
		}
		/// <summary>
		/// Возвращает Id оружия для итема
		/// </summary>
		public static string GetGunId(string itemInstanceId)
		{
			if(ContainsGun(itemInstanceId))
			{
				return GetGun(itemInstanceId).Prototype;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Returns the GunId of the first gun whose prototype Id matches; when several guns share a
		/// prototype, dictionary enumeration order decides.
		/// </summary>
		public static string GetGunInstanceId(string itemClass)
		{
			foreach (var itemInstance in _Guns.Values)
			{
				if (itemInstance.prototype.Id == itemClass)
				{
					return itemInstance.GunId;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Unlike GetGun, this returns null when no gun has the prototype.
		/// </summary>
		public static InGameGunModel GetGunModelByPrototype(string itemClass)
		{
			foreach (var itemInstance in _Guns.Values)
			{
				if (itemInstance.prototype.Id == itemClass)
				{
					return itemInstance;
				}
			}
			return null;
		}

		public delegate void CalibrateCallBack(bool result, InGameGunModel newGunItem);

		/// <summary>
		/// On success the callback gets a new model built from the server's data; the cached model
		/// in _Guns stays unchanged.
		/// </summary>
		public static void CalibratetGun(string gunItemInstanceId, CalibrateCallBack callBack)
		{
			var request = new ExecuteCloudScriptRequest()
			{
				FunctionName = "calibrateGun",
				FunctionParameter = new {GunInstanceId = gunItemInstanceId},
			};
			System.Action<ExecuteCloudScriptResult> onResult = delegate(ExecuteCloudScriptResult result)
			{
				var resultObject = result.FunctionResult as JsonObject;
				// Success needs a JsonObject with status "OK" and a "CalibrateGunData" entry; on
				// failure the callback gets an empty model.
				if (resultObject == null 
				    || !resultObject.ContainsKey("status") || resultObject["status"] as string != "OK"
					|| !resultObject.ContainsKey("CalibrateGunData"))
				{
					Debug.LogError("CalibratetGun error no OK: " + result.FunctionResult + " #eror:" + result.Error);
					if (callBack != null)
						callBack(false, new InGameGunModel());
					return;
				}
				
				// The calibration price is negated so the metrics event records currency spent.
				Core.Metrica.Metrica.ReportEventSoftCurrency(-GetCalibrationPrice(), GetGun(gunItemInstanceId).Prototype, Core.Metrica.Metrica.CurrencyCategory.CALIBRATE, new string[] { "Calibrate/Base" });
				
				var oldGun = GetGun(gunItemInstanceId);
				
				var newData = GunData.CreateCalibrateGun(gunItemInstanceId, oldGun.Prototype,
					resultObject["CalibrateGunData"] as JsonObject);

				if (resultObject.ContainsKey("Improved"))
				{
					Debug.Log("Gun improved: " + resultObject["Improved"]);
				}
				if (callBack != null)
				{
					callBack(true, new InGameGunModel(newData));
				}
				// User info is refreshed only after the callback has run.
				PlayFabUserInfoCtrl.UpdateUserInfo(null, true, false);
			};
			System.Action<PlayFabError> onError = delegate(PlayFabError error)
			{
				if (callBack != null)
					callBack(false, new InGameGunModel());
				PlayFabErrorCtrl.onError(error);
			};

			PlayFabClientAPI.ExecuteCloudScript(request, onResult, onError);
		}
		
		/// <summary>
		/// Unlike CalibratetGun, success needs only status "OK", and no gun data is read or cached.
		/// </summary>
		public static void ApplyCalibrateGun(string gunItemInstanceId, Action<bool> callBack)
		{
			var request = new ExecuteCloudScriptRequest()
			{
				FunctionName = "applyCalibrateGun",
				FunctionParameter = new {GunInstanceId = gunItemInstanceId},
			};
			System.Action<ExecuteCloudScriptResult> onResult = delegate(ExecuteCloudScriptResult result)
			{
				var resultObject = result.FunctionResult as JsonObject;
				if (resultObject == null
				    || !resultObject.ContainsKey("status") || resultObject["status"] as string != "OK")
				{
					Debug.LogError("CalibratetGun error no OK: " + result.FunctionResult + " #eror:" + result.Error);
					if (callBack != null)
						callBack(false);
					return;
				}
				
				if (callBack != null)
					callBack(true);
			};
			System.Action<PlayFabError> onError = delegate(PlayFabError error)
			{
				if (callBack != null)
					callBack(false);
				PlayFabErrorCtrl.onError(error);
			};

			PlayFabClientAPI.ExecuteCloudScript(request, onResult, onError);
		}

		/// <summary>
		/// Продаёт оружие
		/// </summary>
		public static void SellGun(string uniqueId, Action<bool> callBack)
		{
			// Callers pass the gun's unique id (GunId); it is mapped to the instance id that the
			// server request expects.
			var itemId = GetInstanceIdByUniqueId(uniqueId);
			
			if (string.IsNullOrEmpty(itemId))
			{
				Debug.LogError("Can't find gun item! " + uniqueId);
				callBack(false);
				return;
			}
			
			var request = new ExecuteCloudScriptRequest()
			{
				FunctionName = "sellItem",
				FunctionParameter = new {ItemInstanceId = itemId},
			};
			// A script error or a status other than "OK" counts as a failed sale; FunctionResult is logged.
			System.Action<ExecuteCloudScriptResult> onResult = delegate(ExecuteCloudScriptResult result)
			{
				var resultObject = result.FunctionResult as JsonObject;
				// A FunctionResult that is not an object, or that has no "status" key, still
				// counts as a sale.
				if (result.Error != null
				    || (resultObject != null && resultObject.ContainsKey("status") && resultObject["status"] as string != "OK"))
				{
					Debug.LogError("sellItem error no OK: " + result.FunctionResult + " #eror:" + result.Error);
					callBack(false);
					return;
				}
				callBack(true);
				Debug.Log("sell return value: " + result.FunctionResult);
			};
			System.Action<PlayFabError> onError = delegate(PlayFabError error)
			{
				PlayFabErrorCtrl.onError(error);
				callBack(false);
			};

			PlayFabClientAPI.ExecuteCloudScript(request, onResult, onError);
		}

		/// <summary>
		/// Besides an ItemClass of "Gun", the item's ItemId must be known to GunManager; unknown
		/// prototypes are logged and skipped.
		/// </summary>
		private static bool ValidateGun(ItemInstance gunItem)
		{
			if (gunItem == null)
			{
				return false;
			}
			if (gunItem.ItemClass != "Gun")
			{
				return false;
			}

			if (!GunManager.ContainsGun(gunItem.ItemId))
			{
				Debug.LogError(string.Format("Missed Gun Prototype: {0} - Maybe their playfab item removed or renamed??", gunItem.ItemId));
				return false;
			}
			return true;
		}

		public static List<ChangedGun> gunLosingPerks = new List<ChangedGun>();
		
		/// <summary>
		/// Pairs a gun model with the names of the perks it lost.
		/// </summary>
		public struct ChangedGun
		{
			public InGameGunModel gun;
			public List<string> lostPerks;
		}

		/// <summary>
		/// Reads calibrateOptions.price from the "GunOptions" title data JSON; missing title data
		/// or any exception while parsing returns the fixed fallback 201.
		/// </summary>
		public static int GetCalibrationPrice()
		{
			try
			{
				if (PlayFabTitleDataCtrl.TitleData == null || !PlayFabTitleDataCtrl.TitleData.ContainsKey("GunOptions"))
				{
					return 201;
				}

				var gunOptions = JsonWrapper.DeserializeObject<JsonObject>(PlayFabTitleDataCtrl.TitleData["GunOptions"]);
				var calibOptions = (JsonObject) gunOptions["calibrateOptions"];
				return Convert.ToInt32(calibOptions["price"]);
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
				return 201;
			}
		}
	}
}
