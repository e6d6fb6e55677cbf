/*
 * Keeps a static snapshot of the player's miner data, taken from PlayFab read-only user data or
 * CloudScript results, and combines it with the inventory and catalog controllers to build
 * MinerUIInfo for the owned miner and for the miner offered for sale. A scene instance subscribes
 * to inventory, title-data, read-only-data and logout events in Awake. Inventory updates call
 * GiveOutPartMiner when the owned miner isn't activated. Update calls RefreshMinersInfo once
 * server time passes the stored refresh time, with the static refreshRequestInProgress flag
 * allowing one scheduled refresh at a time. Purchases go through SmartPurchasableItemManager
 * tickets.
 */
using System;
using System.Collections.Generic;
using Core;
using static Core.Client;
using static Core.SharedSingletons;
using JetBrains.Annotations;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;
using UnityEngine;
using Debug = Core.Debug;

namespace SolleTia.BackEnd
{
	/// <summary>
	/// Контроллер для майнера
	/// </summary>
	public class PlayFabMinerCtrl : MonoBehaviour
	{
		/// <summary>
		/// Fallback id used by GetAvailableForBuyMinerInfo when the snapshot names no miner for
		/// sale.
		/// </summary>
		private const string DEFAULT_MINER_ID = "Miner11";
		public const string CODE_MINER_BUNDLE_ITEM_CLASS = "minerbundle";
		/// <summary>
		/// Item class that marks owned miners in the inventory; ActiveMinerExist and
		/// GetActiveMinerInfo filter by it.
		/// </summary>
		public const string CODE_MINER_ITEM_CLASS = "Miner";

		/// <summary>
		/// Set by Update just before it calls RefreshMinersInfo and cleared in that request's
		/// callbacks, so Update starts no second scheduled refresh while one is pending.
		/// </summary>
		private static bool refreshRequestInProgress;

		/// <summary>
		/// Time of day parsed from the "grantMinerPartServerTime" title data entry; a malformed
		/// entry leaves the previous value.
		/// </summary>
		public static TimeSpan ServerTimeCorrector { get; private set; }

		/// <summary>
		/// Replaced as a whole by ParseMinersInfo and by logout, so every static reader sees the
		/// latest parsed snapshot.
		/// </summary>
		private static MinersPlayerReadonlyData playerMinersData = new MinersPlayerReadonlyData();

		/// <summary>
		/// Есть ли скидка на майнера
		/// </summary>
		public static bool DiscountMiner { get { return playerMinersData.discount; } }

		/// <summary>
		/// Время до окончания скидки на майнера
		/// </summary>
		public static DateTime DiscountExpiredDate { get { return playerMinersData.RefreshTime; } }

		/// <summary>
		/// Raised by BuyCallBac, and only when the purchase reports success.
		/// </summary>
		public static event Action OnBuyNewMiner;

        /// <summary>
        /// true - попап был уже отображен, false - попап не был показан
        /// </summary>
        public static bool PopupShowed { get; private set; }

        /// <summary>
        /// Обновили информацию о текущих майнерах (активном, доступным для продажи)
        /// </summary>
        public static Action OnMinersInfoRefresh;

		/// <summary>
		/// Only queues a Miner purchase ticket; the outcome arrives later through the purchase
		/// coroutine started in Awake, which calls BuyCallBac.
		/// </summary>
		public static  void BuyMainer(string minerIAP)
		{
			SmartPurchasableItemManager.CreateBuyTicket(minerIAP, PurchaseTicket.TicketType.Miner);
		}

		/// <summary>
		/// True when the inventory holds at least one miner-class item, whether or not it is
		/// activated.
		/// </summary>
		public static bool ActiveMinerExist()
		{
			var minerCatalogItems = PlayFabInventoryCtrl.GetItemsByClass(CODE_MINER_ITEM_CLASS);
			return minerCatalogItems.Count > 0;
		}

		public static MinerUIInfo GetMinerUIInfo(string minerId, MinerViewMode viewMode)
		{
		    // Looks up catalog version "5"; an unknown id yields null and the method returns null.
		    var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("5", minerId);

            if(catalogItem == null) return null;
            // The inventory instance may be absent when the player doesn't own this miner; it is
            // passed to MinerUIInfo as it is.
            var itemInstance = PlayFabInventoryCtrl.GetItemById(minerId);
            var minerUIInfo = new MinerUIInfo(catalogItem, viewMode, itemInstance);
            return minerUIInfo;
        }

        /// <summary>
        /// Отобразить информацию об активном майнере
        /// </summary>
        public static void ShowActiveMinerInfo()
        {
            WindowManager.GetWindow<MinerInfoPanel>().ShowMinerInfo(GetActiveMinerInfo(), null);
        }

        /// <summary>
        /// Отобразить информацию о следующем майнере который предложат на выбор
        /// </summary>
		public static void ShowAvailableForBuyMinerInfo()
        {
            WindowManager.GetWindow<MinerInfoPanel>().ShowMinerInfo(GetAvailableForBuyMinerInfo(), null);
        }

        /// <summary>
        /// Получить данные о майнере для попапа
        /// </summary>
		public static MinerUIInfo GetMinerInfoForPopup()
		{
		    return GetAvailableForBuyMinerInfo();
		}

        /// <summary>
        /// Получить данные об активном майнере
        /// </summary>
		public static MinerUIInfo GetActiveMinerInfo()
		{
            // A null or empty list means no owned miner, so callers such as OnUpdateInventory get
            // null.
            var catalogItems = PlayFabInventoryCtrl.GetItemsByClass(CODE_MINER_ITEM_CLASS);
            if (catalogItems == null || catalogItems.Count <= 0) return null;

            // Only the first miner-class item is treated as active; its own catalog version and id
            // select the catalog entry.
            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(catalogItems[0].CatalogVersion, catalogItems[0].ItemId);
            var minerUIInfo = new MinerUIInfo(catalogItem, MinerViewMode.ViewForActiveMiner, catalogItems[0]);
            return minerUIInfo;
        }

        /// <summary>
        /// Получить данные о майнере, который предлагают на выбор
        /// </summary>
        /// <returns></returns>
		public static MinerUIInfo GetAvailableForBuyMinerInfo()
		{
			// The miner for sale comes from the last server snapshot, not from the inventory.
			var minerId = playerMinersData.activeMinerId;

            if (string.IsNullOrEmpty(minerId))
			{
				Debug.Log("Нет инфы по текущему майнеру для продажи. Используем дефолт");
				minerId = DEFAULT_MINER_ID;
			}

			var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("5", minerId);
		    var minerUIInfo = new MinerUIInfo(catalogItem, MinerViewMode.ViewForPopup);
            // The discount flag comes from the snapshot, not from the catalog item.
            minerUIInfo.DiscountMiner = DiscountMiner;
            return minerUIInfo;
		}

		/// <summary>
		/// Asks the server to grant a miner part. On an "OK" status it reloads user info, then
		/// inventory, and passes the inventory result to callback; a non-OK status, an exception
		/// while reading the result, or a request error gives false.
		/// </summary>
		public static void GiveOutPartMiner(Action<bool> callback = null)
		{
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "GiveOutPartMiner",
                SpecificRevision = 782
            };

			Action<ExecuteCloudScriptResult> callBack = result => 
			{
				try
				{
					JsonObject jsonResult = result.FunctionResult as JsonObject;

					// Server-side log lines are copied to the local PlayFab log.
					if (result.Logs != null && result.Logs.Count > 0)
					{
						foreach (var log in result.Logs)
						{
							Debug.LogPlayFab("Miner GiveLog: " + log.Message);
						}
					}

					Action<bool> updateInventoryCallback = res =>
					{
						callback?.Invoke(res);
					};

                    // Chains the reloads: user info first, then inventory; the user-info result is
                    // not checked.
                    Action<bool> afterClientUpdate = res =>
                    {
                        PlayFabInventoryCtrl.UpdateInventory(updateInventoryCallback);
                    };

                    // A missing or non-object FunctionResult gives a null status and takes the
                    // failure branch.
                    var statusValue = jsonResult?["status"] as string;

					if (statusValue == "OK")
					{
						Debug.LogPlayFab("Miner, Grant part: OK!");
                        PlayFabUserInfoCtrl.UpdateUserInfo(afterClientUpdate);
                    }
					else
					{
						Debug.LogPlayFab("Miner, Grant result: " + jsonResult["messageValue"]);
						callback?.Invoke(false);
					}
				}
				catch (Exception comicException)
				{
					Debug.LogErrorPlayFab("Miner, ERROR: " + result.FunctionResult + " || " + comicException);
					callback?.Invoke(false);
				}
			};

			// Request failures go to the shared error handler and report false.
			Action<PlayFabError> errorCallback = error => 
			{
				PlayFabErrorCtrl.onError(error);
				callback?.Invoke(false);
			};

			PlayFabClientAPI.ExecuteCloudScript(request, callBack, errorCallback);
		}

        /// <summary>
        /// Запрос для обновления информации по майнерам
        /// </summary>
        public static void RefreshMinersInfo()
        {
            // Asks the server to recompute the miner offered for sale; called by Update when the
            // refresh time has passed and by ParseMinersInfo when stored data fails to
            // deserialize.
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "refreshAvailableForPurchaseMiner",
                SpecificRevision = 782
            };

            Action<ExecuteCloudScriptResult> callBack = result =>
            {
                try
                {
                    JsonObject jsonResult = result.FunctionResult as JsonObject;
                    var statusValue = jsonResult?["status"] as string;
                    // Parsing runs before the status check, so a minersInfo block in the result
                    // updates the snapshot even when status isn't "OK".
                    TryParseMinersDataFromCloudScriptResult(result);

                    if (statusValue == "OK")
                    {
                        //update local user data
                        PlayFabUserInfoCtrl.UpdateUserInfo(res =>
                        {
                            refreshRequestInProgress = false;

                        });
                        // Returns early so the flag below isn't cleared before the reload
                        // finishes.
                        return;
                    }
                    else
                    {
                        Debug.LogPlayFab("Miner refresh result: " + jsonResult);
                    }
                }
                catch (Exception comicException)
                {
                    Debug.LogErrorPlayFab("Miner error: " + result.FunctionResult + " || " + comicException);
                }

                // Non-OK and exception paths clear the flag here, so Update can retry on a later
                // frame if the refresh time is still past.
                refreshRequestInProgress = false;
            };

            Action<PlayFabError> errorCallback = error =>
            {
                PlayFabErrorCtrl.onError(error);

                refreshRequestInProgress = false;
            };

            PlayFabClientAPI.ExecuteCloudScript(request, callBack, errorCallback);
        }

        #region MB

        /// <summary>
        /// Registers the event handlers and starts the Miner purchase coroutine with BuyCallBac as
        /// its result handler.
        /// </summary>
        [UsedImplicitly]
        private void Awake()
        {
            PlayFabInventoryCtrl.onUpdateInventory             += OnUpdateInventory;
            PlayFabTitleDataCtrl.onTitleDataUpdated            += OnTitleDataUpdated;

            SmartPurchasableItemManager.StartPurchaseCoroutine(PurchaseTicket.TicketType.Miner, BuyCallBac);

            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        private void OnLogOut()
        {
            // Drops the previous player's snapshot so its sale id, discount and refresh time don't
            // carry into the next login.
            playerMinersData = new MinersPlayerReadonlyData();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;
            PlayFabTitleDataCtrl.onTitleDataUpdated -= OnTitleDataUpdated;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            // Undoes every registration made in Awake and stops the Miner purchase coroutine.
            SmartPurchasableItemManager.StopPurchaseCoroutine(PurchaseTicket.TicketType.Miner);
        }

        /// <summary>
        /// Будем обновлять список доступных майнеров
        /// </summary>
		private void Update()
        {
            if (refreshRequestInProgress) return;

            // No refresh starts while in a game or finish-game state.
            if (StatusManager.IsInFinishGameState() || StatusManager.IsInGameState()) return;

            // A refreshTime of 0 means nothing is scheduled. Otherwise the refresh fires once
            // RefreshTime is earlier than server time: with RefreshTime 12:00:00 and server time
            // 12:00:01, one request starts.
            if (playerMinersData.refreshTime != 0 && playerMinersData.RefreshTime < PlayFabCtrl.ServerTime)
            {
                refreshRequestInProgress = true;
                RefreshMinersInfo();
            }
        }

        private void OnUpdateReadOnlyData()
        {
            // Only a present, non-null minersInfo value replaces the snapshot; otherwise the
            // previous snapshot stays.
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("minersInfo"))
            {
                var minerInfoString = PlayFabUserInfoCtrl.userReadOnlyData["minersInfo"].Value;

                if (minerInfoString != null)
                {
                    ParseMinersInfo(minerInfoString);
                }
            }
        }

		/// <summary>
		/// The item list and error are ignored; only the success flag matters.
		/// </summary>
		private void BuyCallBac(bool result, List<SmartPurchasableItemManager.BuyedItem> items, PlayFabError error)
		{
			if(result)
			{
				if(OnBuyNewMiner != null) 
				{
					OnBuyNewMiner();
				}
			}
		}

        private void OnUpdateInventory()
        {
            // Runs on each inventory update. No owned miner, or an activated one, does nothing; an
            // owned miner that isn't activated sends a grant request.
            var miner = GetActiveMinerInfo();

            if (miner == null) return;

            if (!miner.IsMinerActivated)
            {
                GiveOutPartMiner();
            }
        }

        private void OnTitleDataUpdated()
        {
            // The entry is parsed as "HH:mm" with invariant culture, so "03:30" gives 03:30:00;
            // parse failures are logged and the previous value stays.
            if (PlayFabTitleDataCtrl.TitleData.ContainsKey("grantMinerPartServerTime"))
            {
                try
                {
                    var serverTimeString = PlayFabTitleDataCtrl.TitleData["grantMinerPartServerTime"];
                    ServerTimeCorrector = DateTime.ParseExact(serverTimeString, "HH:mm",
                        System.Globalization.CultureInfo.InvariantCulture).TimeOfDay;

                    Debug.LogPlayFab("Miner, ServerTimeCorrector = " + ServerTimeCorrector);
                }
                catch (Exception comicException)
                {
                    Debug.LogErrorPlayFab("Miner, Exception : " + comicException);
                }
            }
        }

		private static void TryParseMinersDataFromCloudScriptResult(ExecuteCloudScriptResult result)
		{
		    if (result?.FunctionResult == null) return;
		    var jsonResult = result.FunctionResult as JsonObject;

		    if (jsonResult.ContainsKey("minersInfo"))
		    {
		        var minerData = jsonResult["minersInfo"];

		        if (minerData != null)
		        {
		            // Re-serializes the minersInfo node to text so it goes through the same
		            // ParseMinersInfo path as the read-only data string.
		            ParseMinersInfo(PlayFabSimpleJson.SerializeObject(minerData));
		        }
		    }
		}

		private static void ParseMinersInfo(string minerInfoString)
		{
            try
            {
                // On success the snapshot is replaced and listeners notified. On failure it logs
                // and requests a server refresh, whose result comes back through this same method.
                playerMinersData = PlayFabSimpleJson.DeserializeObject<MinersPlayerReadonlyData>(minerInfoString);
                OnMinersInfoRefresh?.Invoke();
            }
            catch (Exception)
            {
                Debug.LogError("Пришло какое то говно в дате, просим плейфаб поправить");
                RefreshMinersInfo();
            }
		}
        #endregion
    }
}
