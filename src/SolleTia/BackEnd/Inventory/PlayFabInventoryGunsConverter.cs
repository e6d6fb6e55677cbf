/*
 * Converts inventory items whose catalog class is "guns" by calling the "convertGun" CloudScript
 * once per item, with at most two requests running at a time. ConvertGuns creates a converter
 * GameObject on demand and starts a coroutine on it. The coroutine collects ids from the current
 * inventory snapshot, moves them into the in-flight list one per frame, and waits until both lists
 * are empty. OnConverted removes each finished id, and any failure stops the whole run with false.
 * On completion the run reports true, refreshes inventory and user info, and destroys its
 * GameObject.
 */
namespace SolleTia.BackEnd.Inventory
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using JetBrains.Annotations;
	using PlayFab;
	using PlayFab.ClientModels;
	using PlayFab.Json;
	using UnityEngine;

	public class PlayFabInventoryGunsConverter : MonoBehaviour
	{
		protected delegate void ConvertCallBack(bool result, string itemInstanceId);

		protected static PlayFabInventoryGunsConverter _gunConverter;
		protected static Coroutine _gunConverterCoroutine;

		protected Action<bool> _callBack;

		protected List<string> itemsForConvert = new List<string>();
		protected List<string> itemsCurrentConverting = new List<string>();


		public static bool HasGunsToConvert()
		{
			foreach (ItemInstance item in PlayFabInventoryCtrl.InventorySnapshot)
			{
				if (IsGunToConvert(item))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Looks the item up under its own catalog version; null items and items absent from the
		/// catalog are not convertible.
		/// </summary>
		public static bool IsGunToConvert(ItemInstance item)
		{
			if (item == null)
				return false;

			var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);
			if(catalogItem == null)
				return false;


			if (catalogItem.ItemClass == "guns")
				return true;


			return false;
		}

		public static void ConvertGuns(Action<bool> callBack)
		{
			// Unity's overloaded equality treats a destroyed converter as null, so a new
			// GameObject is made after an earlier run has ended with Destroy.
			if (_gunConverter == null)
			{
				_gunConverter = new GameObject("gunsConverter", typeof(PlayFabInventoryGunsConverter))
					.GetComponent<PlayFabInventoryGunsConverter>();
			}

			_gunConverter.StartConverting(callBack);


		}

		/// <summary>
		/// The ConvertCallBack gets true whenever the server answers, even when result.Error is
		/// set, which is only logged; only a PlayFabError gives false.
		/// </summary>
		protected static void ConvertItem(string itemInstanceId, ConvertCallBack callBack)
		{
			var request = new ExecuteCloudScriptRequest()
			{
				FunctionName = "convertGun",
				FunctionParameter = new { ItemInstanceId = itemInstanceId },
			};
			System.Action<ExecuteCloudScriptResult> onResult = delegate(ExecuteCloudScriptResult result)
			{
				if(callBack != null)
					callBack(true, itemInstanceId);

				if (result.Error != null)
				{
					Debug.LogError(result.Error.Message + " \n " + result.Error.StackTrace);
				}
				Debug.Log("Convert gun (" + itemInstanceId + ") return value: " + result.FunctionResult);
			};
			System.Action<PlayFabError> onError = delegate(PlayFabError error)
			{
				if(callBack != null)
					callBack(false, itemInstanceId);
				PlayFabErrorCtrl.onError(error);
			};

			PlayFabClientAPI.ExecuteCloudScript(request, onResult, onError);
		}

		public void StartConverting(Action<bool> callBack)
		{
			// A caller still waiting from an earlier run gets false before the new callback
			// replaces it.
			StopConverting(false);
			this._callBack = callBack;

			StartCoroutine(GunConvertingCoroutine());

			// DontDestroyOnLoad keeps the converter and its coroutine alive across scene loads.
			DontDestroyOnLoad(gameObject);
		}

		protected void StopConverting(bool result)
		{
			if (_callBack != null)
				_callBack(result);
			// Clearing the callback after invoking it means it fires at most once per run.
			_callBack = null;

			StopAllCoroutines();
		}

		private IEnumerator GunConvertingCoroutine()
		{
			itemsForConvert.Clear();

			foreach (var item in PlayFabInventoryCtrl.InventorySnapshot)
			{
				if (IsGunToConvert(item))
				{
					itemsForConvert.Add(item.ItemInstanceId);
				}
			}

			if (itemsForConvert.Count <= 0)
			{
				StopConverting(true);
				Destroy(this.gameObject);
				yield break;
			}

			// Starts at most one request per frame and keeps at most two running. With 5 items,
			// the first two start on successive frames, and the third waits until an OnConverted
			// call frees a slot.
			while (itemsForConvert.Count > 0 || itemsCurrentConverting.Count > 0)
			{
				yield return null;
				if(itemsCurrentConverting.Count < 2 && itemsForConvert.Count > 0)
				{
					var item = itemsForConvert[0];
					itemsForConvert.RemoveAt(0);
					itemsCurrentConverting.Add(item);
					ConvertItem(item, OnConverted
						);
				}
			}

			StopConverting(true);
			PlayFabInventoryCtrl.UpdateInventory(null);
			PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true);
			Destroy(gameObject);
		}

		protected void OnConverted(bool result, string itemInstanceId)
		{
			// An id that is not in the in-flight list also counts as a failure and aborts the run.
			if (!result || !itemsCurrentConverting.Contains(itemInstanceId))
			{
				StopConverting(false);
				Destroy(gameObject);
			}
			else
			{
				itemsCurrentConverting.Remove(itemInstanceId);
			}
		}
	}
}
