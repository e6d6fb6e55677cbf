/*
 * Asks a pinned CloudScript revision whether the player's guns are already refreshed. If they are
 * not, it has the server grant all guns, sells any guns the server lists as excess one at a time,
 * and then reloads the inventory. Errors in the grant step set
 * PlayFabBasicLoader.Instance.GunRefreshResult to true, the same flag that success sets once the
 * inventory reload calls back. Coroutines run on the instance stored in Awake, so a refresher
 * component has to exist before the grant step starts one. Sales are serialised through the static
 * isSelling flag and currentSellingGunIndex, which GunSellCallback advances.
 */
namespace SolleTia.BackEnd.Inventory
{
	using System;
	using System.Collections;
	using Assets.Scripts.UI.Extensions;
	using Core;
	using JetBrains.Annotations;
	using PlayFab;
	using PlayFab.ClientModels;
	using PlayFab.Json;
	using UnityEngine;
	using Debug = Core.Debug;

	public class PlayFabInventoryGunsRefresher : MonoBehaviour
	{
		/// <summary>
		/// Sent as SpecificRevision in both requests, pinning which CloudScript revision runs.
		/// </summary>
		private const int REVISION = 782;

		static PlayFabInventoryGunsRefresher instance = null;
		private static int currentSellingGunIndex;
		private static bool isSelling;

		[UsedImplicitly]
		private void Awake()
		{
			instance = this;
		}

		public static void RefreshGuns()
		{
			CheckGunsRefresh(CheckGunsRefreshCallback);
		}

		static void CheckGunsRefresh(Action<bool> callback = null)
		{
			var request = new ExecuteCloudScriptRequest()
			{
				FunctionName = "isGunsRefreshed",
				SpecificRevision = REVISION,
			};
			Action<ExecuteCloudScriptResult> onResult = result =>
			{
				var funResult = result.FunctionResult as JsonObject;

				if (funResult != null && funResult.ContainsKey("result"))
				{
					// The "result" value is cast to string and parsed, so it must arrive as text
					// such as "true"; any other type throws inside this handler before the
					// callback is reached.
					var isRefresh = bool.Parse((string)funResult["result"]);
					callback.SafeInvoke(isRefresh);
				}
				else
				{
					callback.SafeInvoke(false);
				}
			};
			Action<PlayFabError> onError = error =>
			{
				PlayFabErrorCtrl.onError(error);
				callback.SafeInvoke(false);
			};

			PlayFabClientAPI.ExecuteCloudScript(request, onResult, onError);
		}

		/// <summary>
		/// True ends the refresh at once; false, which every check failure also produces, triggers
		/// the full grant.
		/// </summary>
		static void CheckGunsRefreshCallback(bool result)
		{
			Debug.LogPlayFab("Player's guns refreshed: " + result);

			if (result)
			{
				PlayFabBasicLoader.Instance.GunRefreshResult = true;
			}
			else
			{
				RefreshAllInventoryGuns();
			}
		}

		static void RefreshAllInventoryGuns()
		{
			try
			{
				var request = new ExecuteCloudScriptRequest()
				{
					FunctionName = "grantAllGunsToUser",
					SpecificRevision = REVISION,
				};
				Action<ExecuteCloudScriptResult> onResult = result =>
				{
					var funResult = result.FunctionResult as JsonObject;

					if (result.Error != null)
					{
						Debug.LogErrorPlayFab(result.Error.Message + " " + result.Error.Error + " " + result.Error.StackTrace);
						PlayFabBasicLoader.Instance.GunRefreshResult = true;
					}
					else if (funResult != null)
					{
						Debug.LogPlayFab("Refresh all guns: " + result.FunctionResult);

						if (funResult.ContainsKey("gunsToSell"))
						{
							// The "gunsToSell" entry is re-serialised and parsed as a string array
							// of gun unique ids, the form SellGun expects.
							var guns = JsonWrapper.DeserializeObject<string[]>(funResult["gunsToSell"].ToString());

							instance.StartCoroutine(SellExcessGuns(guns));
						}
						else
						{
							instance.StartCoroutine(UpdateInventoryWithContinueLoading());
						}

					}
					else
					{
						PlayFabBasicLoader.Instance.GunRefreshResult = true;
					}
				};
				Action<PlayFabError> onError = error =>
				{
					PlayFabErrorCtrl.onError(error);
					PlayFabBasicLoader.Instance.GunRefreshResult = true;
				};

				PlayFabClientAPI.ExecuteCloudScript(request, onResult, onError);
			}
			catch (Exception ex)
			{
				Debug.LogErrorPlayFab(ex);
				PlayFabBasicLoader.Instance.GunRefreshResult = true;
			}
		}

		/// <summary>
		/// Sells in array order and yields one frame while a sale is in flight; GunSellCallback
		/// advances the index whether or not the sale succeeded. Three ids take three sale round
		/// trips before the inventory reload starts.
		/// </summary>
		static IEnumerator SellExcessGuns(string[] gunsToSell)
		{
			if (gunsToSell.Length == 0)
			{
				Debug.LogPlayFab("Nothing to sell. All right");

				instance.StartCoroutine(UpdateInventoryWithContinueLoading());
				yield break;
			}

			currentSellingGunIndex = 0;

			while (currentSellingGunIndex < gunsToSell.Length)
			{
				if (isSelling)
				{
					yield return null;
					continue;
				}

				isSelling = true;
				PlayFabInventoryGuns.SellGun(gunsToSell[currentSellingGunIndex], GunSellCallback);
			}

			instance.StartCoroutine(UpdateInventoryWithContinueLoading());
		}

		static void GunSellCallback(bool result)
		{
			Debug.LogPlayFab("Sell gun result:  " + result);

			currentSellingGunIndex++;
			isSelling = false;
		}

		/// <summary>
		/// Waits 0.3 s, then requests a fresh inventory; GunRefreshResult is set only when that
		/// request's callback runs.
		/// </summary>
		static IEnumerator UpdateInventoryWithContinueLoading()
		{
			Action<bool> callback = result =>
			{
				Debug.LogPlayFab("Inventory updated!");
				PlayFabBasicLoader.Instance.GunRefreshResult = true;
			};

			yield return new WaitForSeconds(0.3f);

			PlayFabInventoryCtrl.UpdateInventory(callback);
			PlayFabCtrl.ProcessChange();
		}
	}
}
