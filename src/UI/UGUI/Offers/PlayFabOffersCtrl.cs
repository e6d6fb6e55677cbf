/*
 * Tracks the player's offers and offer cooldowns, taken from PlayFab read-only user data, title
 * data and CloudScript results, and drives the offers popup. Awake subscribes to logout, data and
 * purchase events and starts a singleton coroutine. Every checkPopupTimeout seconds it shows a
 * popup through OffersPopupCtrl when cooldowns allow, the game is in the menu and the lobby is
 * open. Update asks the server to refresh offers when the parsed data says they are due, behind a
 * static in-progress flag. Server results pass through ParseOffersInfo, which skips unchanged
 * strings and raises OnRefreshOffers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using static Core.SharedSingletons;
using JetBrains.Annotations;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using Debug = Core.Debug;

namespace UI.UGUI.Offers
{
	/// <summary>
	/// Вывод всплывающего окна о доступных предложениях
	/// </summary>
	public class PlayFabOffersCtrl : MonoBehaviour
	{
		/// <summary>
		/// Name under which the popup coroutine is registered, so the start in Awake and the stop
		/// in OnDestroy refer to the same singleton coroutine.
		/// </summary>
		private const string POPUP_CHECKER_ROUTINE = "offersPopupChecker";

		public const string PAY_CURRENCY_IAP = "IAP";

		/// <summary>
		/// Reads through the current data object, so after ParseOffersInfo or logout it returns the
		/// new instance's dictionary.
		/// </summary>
		public static Dictionary<string, JsonObject> Offers
		{
			get { return readOnlyDataOffersInfo.Offers; }
		}

		/// <summary>
		/// Empty default until title data with an "offerCooldowns" entry arrives.
		/// </summary>
		public static OffersCooldowns OffersCooldowns
		{
			get { return offersCooldowns; }
		}

		public static Action OnRefreshOffers;

		/// <summary>
		/// Set by UpdateOffers and cleared in its callbacks; while set, Update and PopupChecker
		/// skip their work.
		/// </summary>
		private static bool refreshRequestInProgress;
		/// <summary>
		/// Last raw offers JSON that was applied, compared in ParseOffersInfo to skip identical
		/// payloads; null after logout so the next payload is applied.
		/// </summary>
		private static string lastOffersDataString;
		private static ReadOnlyDataOffersInfo readOnlyDataOffersInfo = new ReadOnlyDataOffersInfo();
		private static OffersCooldowns offersCooldowns = new OffersCooldowns();

        /// <summary>
        /// Проверяем есть ли конкретный оффер у конкретного пользователя
        /// </summary>
		public static bool ContainsOfferWithId(string offerId)
		{
			// The Offers dictionary is keyed by offer id.
			return Offers.ContainsKey(offerId);
		}

        /// <summary>
        /// Покажем попап если может
        /// </summary>
        public static void TryShowPopupOffers()
        {
            // The first popup uses the Default configuration and ignores cooldowns with reset.
            // After that, a popup is configured only when the result screen raised its level-up
            // flag, and the flag is cleared so it is used once.
            if (!OffersPopupPanel.FirstPopupShowed)
            {
                OffersPopupCtrl.ConfigureForPopup(OffersPopupConfiguration.Default, CooldownPolicy.IgnoreWithReset);
            }
            else
            {
                if (ResultScreen.FinishGameInfoContainer.LevelUpFopShowPopup)
                {
                    ResultScreen.FinishGameInfoContainer.LevelUpFopShowPopup = false;
                    OffersPopupCtrl.ConfigureForPopup(OffersPopupConfiguration.CurrencyAndContent, CooldownPolicy.IgnoreWithReset);
                }
            }
        }

        /// <summary>
        /// Мы можем хотеть показать какой-то определенный шаблон, а запрос придет позже
        /// </summary>
        [SerializeField]
        private float checkPopupTimeout = 1f;

        #region MonoBehaviour

        [UsedImplicitly]
		private void Awake()
		{
			PlayFabLoginCtrl.onLogOut += OnLogOut;
			PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
			PlayFabTitleDataCtrl.onTitleDataUpdated += OnTitleDataUpdated;
			PurchasableItemsManager.BuyCallBack += PurchasableItemsManagerOnBuyCallBack;
			UnlockableItemsManager.OnPlayerItemsChanged += OnPlayerItemsChanged;

		    // The coroutine runs for the life of this component and is stopped by name in
		    // OnDestroy.
		    SharedSingletons.CoroutinesController.StartSingletonCoroutine(POPUP_CHECKER_ROUTINE, PopupChecker());
		}

        [UsedImplicitly]
		private void OnDestroy()
		{
			PlayFabLoginCtrl.onLogOut -= OnLogOut;
			PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
			PlayFabTitleDataCtrl.onTitleDataUpdated -= OnTitleDataUpdated;
			PurchasableItemsManager.BuyCallBack -= PurchasableItemsManagerOnBuyCallBack;
			UnlockableItemsManager.OnPlayerItemsChanged -= OnPlayerItemsChanged;

			// Also resets the offer data, so no previous player's offers remain after this
			// instance is destroyed.
			OnLogOut();

		    SharedSingletons.CoroutinesController.StopSingletonCoroutine(POPUP_CHECKER_ROUTINE);
		}

		private void PurchasableItemsManagerOnBuyCallBack(bool result, string itemId)
		{
			// Purchases and unlocks only rebuild the offer list from data already loaded, with no
			// server call.
			RefreshOffersLocally();
		}

		private void OnPlayerItemsChanged(List<PlayerUnlockItem> playerUnlockItems)
		{
			RefreshOffersLocally();
		}

		private void RefreshOffersLocally()
		{
			readOnlyDataOffersInfo.RefreshOffersList();
			OnRefreshOffers?.Invoke();
		}

		private void OnTitleDataUpdated()
		{
			if (PlayFabTitleDataCtrl.TitleData.ContainsKey("offerCooldowns"))
			{
				// Without the key the previous cooldown table stays.
				offersCooldowns = PlayFabSimpleJson.DeserializeObject<OffersCooldowns>(PlayFabTitleDataCtrl.TitleData["offerCooldowns"]);
			}
		}

        /// <summary>
        ///  обновления по расписанию
        /// </summary>
        [UsedImplicitly]
        private void Update()
        {
            if (refreshRequestInProgress) return;

            //отработает когда истекли циклиечские рекламы или прошло кд не циклической
            //или когда изменился баланс и появились условия для офферов
            if (readOnlyDataOffersInfo.NeedRefreshCyclicOffers ||
                readOnlyDataOffersInfo.NeedRefreshCommonOffers)
            {
                // UpdateOffers sets the in-progress flag itself, so Update doesn't call it again
                // until the server answers.
                UpdateOffers();
            }
        }

        private IEnumerator PopupChecker()
        {
		    while (true)
		    {
		        // Waits first, so the first check comes checkPopupTimeout seconds (1 by default)
		        // after Awake.
		        yield return new WaitForSeconds(checkPopupTimeout);
		        // Skips the tick while an offers refresh or other popup windows are being
		        // processed.
		        if(refreshRequestInProgress) continue;
		        if(WindowManager.PopupWindowsInProcessing) continue;

		        if (OffersPopupCtrl.CanShowAnyOfferInPopupByCooldown())
		        {
		            // Пока у нас открыт какой-то окно / меню , нам показывать рекламу попап не нужно!
		            if (GameState.activeState != GameState.State.InMenu) continue;
		            if(!UIPanelsHandler.InLobby) continue; //Если мы в меню, то окно нам показывать не нужно

		            OffersPopupPanel openedOfferPopupPanel = WindowManager.GetWindow<OffersPopupPanel>();
		            bool offerPopupIsAlreadyOpened = openedOfferPopupPanel.IsOpened;

		            // A configuration set earlier, such as one from TryShowPopupOffers, is shown
		            // as it is; otherwise a random cyclic offer is configured with cooldowns
		            // considered. Both branches act only when the popup isn't already open.
		            if (OffersPopupCtrl.Configured)
		            {
		                if (!offerPopupIsAlreadyOpened)
		                {
		                    OffersPopupCtrl.TryShowPopup();
		                }
		            }
		            else if (!offerPopupIsAlreadyOpened)
		            {
		                OffersPopupCtrl.ConfigureForPopup(OffersPopupConfiguration.RandomOneOfCyclic, CooldownPolicy.Consider);
		                OffersPopupCtrl.TryShowPopup();
		            }
		        }
            }
        }

		private void OnUpdateReadOnlyData()
		{
			if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("offersInfo"))
			{
				// A missing "offersInfo" key leaves the current offers unchanged.
				ParseOffersInfo(PlayFabUserInfoCtrl.userReadOnlyData["offersInfo"].Value);
			}
		}

		private void OnLogOut()
		{
			// Empty data and a cleared cache, so the first payload after the next login is parsed
			// even if it equals the previous player's.
			readOnlyDataOffersInfo = new ReadOnlyDataOffersInfo();
			readOnlyDataOffersInfo.RefreshOffersList();
			lastOffersDataString = null;
		}
		#endregion

        /// <summary>
        /// Запрос для обновления информации по офферам
        /// </summary>
        public static void UpdateOffers()
        {
            // Keeps to one refresh request at a time.
            if(refreshRequestInProgress) return;

            refreshRequestInProgress = true;

            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "refreshUserOffers",
                SpecificRevision = 782
            };

            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                try
                {
                    JsonObject jsonResult = result.FunctionResult as JsonObject;
                    var statusValue = jsonResult["status"] as string;

                    // Any status other than "OK" keeps the current offers.
                    if (statusValue == "OK")
                    {
                        TryParseOffersDataFromCloudScriptResult(result);
                    }
                }
                catch (Exception comicException)
                {
                    Debug.LogErrorPlayFab("Offers, finish parse: " + result?.FunctionResult + " || " + result?.Error?.Message + " >>> " + result?.Error?.StackTrace + " ||" + comicException + string.Empty);

                    refreshRequestInProgress = false;
                }

                // The flag is cleared after the result is handled, so Update can check for due
                // offers again.
                refreshRequestInProgress = false;
            }, error =>
            {
                PlayFabErrorCtrl.onError(error);

                // Request errors clear the flag as well, so Update may retry while offers are
                // still due.
                refreshRequestInProgress = false;
            });
        }

        public static void ShowedAllOffers()
        {
            ShowedOffers(null, false);
        }

        public static void ShowedPopupCommonOffers(List<string> offersIds)
        {
            ShowedOffers(offersIds, true);
        }

        /// <summary>
        /// Reports shown offers to the server. A null list means every non-cyclic offer currently
        /// held, with ids read from each offer's "id" field. An empty list returns without a
        /// request or metrics.
        /// </summary>
        private static void ShowedOffers(List<string> showedOffersIds, bool popup)
        {
            List<string> offerIdsToSend = showedOffersIds ?? new List<string>();

            if (showedOffersIds == null)
            {
                foreach (var keyValuePair in Offers)
                {
                    if (OffersConfigureHelper.IsCyclicOffer(keyValuePair.Value)) continue;
                    offerIdsToSend.Add(keyValuePair.Value["id"] as string);
                }
            }

            if (offerIdsToSend.Count <= 0) return;

            // A "show" metric is sent for each held offer whose key is in the list; listed ids not
            // held are still sent to the server but get no metric.
            foreach (var keyValuePair in Offers)
            {
                if (!offerIdsToSend.Contains(keyValuePair.Key)) continue;

                var offerUiInfo = OffersConfigureHelper.GetOfferUIInfoFromOfferJson(Offers[keyValuePair.Key]);
                OffersConfigureHelper.MetricOffer(offerUiInfo, "show");
            }

            // The popup flag tells the server whether the offers were shown in the popup; an "OK"
            // result may carry updated offer data.
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "showedUserOffersPassage",
                FunctionParameter = new ShowedOffersPassageParameter(offerIdsToSend.ToArray(), popup),
                SpecificRevision = 782
            };

            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                try
                {
                    JsonObject jsonResult = result.FunctionResult as JsonObject;
                    var statusValue = jsonResult["status"] as string;

                    if (statusValue == "OK")
                    {
                        TryParseOffersDataFromCloudScriptResult(result);
                    }
                }
                catch (Exception comicException)
                {
                    Debug.LogErrorPlayFab("Offers, finish parse: " + result.FunctionResult + " || " + comicException);
                }
            }, error =>
            {
                PlayFabErrorCtrl.onError(error);
            });
        }

        /// <summary>
        /// Reports that inapItem was bought for offerId; the result goes to OnBougthOffer. Request
        /// errors go only to the shared handler, so callback is not invoked for them.
        /// </summary>
        public static void ExchangeOfferInapToItems(CatalogItem inapItem, string offerId, Action<bool> callback = null)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "buyedUserOfferByIAPEvent",
                FunctionParameter = new GrantItemFromFunctionParameter(inapItem.ItemId, offerId),
                SpecificRevision = 782
            };

            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                OnBougthOffer(result, callback);
            }, PlayFabErrorCtrl.onError);
        }

	    /// <summary>
	    /// Same flow as ExchangeOfferInapToItems, but the server buys the offer with no IAP item.
	    /// </summary>
	    public static void BuyOfferItemNoIap(string offerId, Action<bool> callback = null)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "buyUserOffer",
                FunctionParameter = new ItemPacketFunctionParameter(offerId),
                SpecificRevision = 782
            };

            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                OnBougthOffer(result, callback);
            }, PlayFabErrorCtrl.onError);
            
        }

		/// <summary>
		/// On "OK" it applies any returned offer data, reports true, then reloads inventory and
		/// user info. Any other status, or an exception, reports false.
		/// </summary>
		protected static void OnBougthOffer(ExecuteCloudScriptResult result, Action<bool> callback)
		{
			try
			{
				JsonObject jsonResult = result?.FunctionResult as JsonObject;
				var statusValue = jsonResult?["status"] as string;

				if (statusValue == "OK")
				{
					TryParseOffersDataFromCloudScriptResult(result);
					callback?.Invoke(true);

					PlayFabInventoryCtrl.UpdateInventory();
					PlayFabUserInfoCtrl.UpdateUserInfo(null, true);
					return;
				}
			}
			catch (Exception comicException)
			{
				Debug.LogErrorPlayFab("Offers, finish parse: " + result?.FunctionResult + " || " + comicException);
			}
			callback?.Invoke(false);
		}

		private static void TryParseOffersDataFromCloudScriptResult(ExecuteCloudScriptResult result)
		{
			// Only a result carrying "userOffersData" changes the offers; the node is
			// re-serialized so it goes through the same string parser as read-only data.
			if (result.FunctionResult != null)
			{
				var jsonResult = result.FunctionResult as JsonObject;

				if (jsonResult.ContainsKey("userOffersData"))
				{
					ParseOffersInfo(PlayFabSimpleJson.SerializeObject(jsonResult["userOffersData"]));
				}
			}
		}

		private static void ParseOffersInfo(string offersString)
		{
			// An identical string does nothing: refreshing offersInfo with the same JSON twice
			// raises OnRefreshOffers once.
			if (lastOffersDataString != offersString)
			{
				readOnlyDataOffersInfo = PlayFabSimpleJson.DeserializeObject<ReadOnlyDataOffersInfo>(offersString);
				// RefreshOffersList runs before listeners are notified, so they see the rebuilt
				// list.
				readOnlyDataOffersInfo.RefreshOffersList();
				lastOffersDataString = offersString;
				OnRefreshOffers?.Invoke();
			}
		}
	}
}
