/*
 * Shows the details of one chest in two modes, switched by Animator triggers. SetChest configures
 * it for an owned container, with unlock timer, fast-open price and ad speed-up.
 * ConfigureForBuyChest configures it for a catalog chest to buy, including a one-time free chest.
 * Both modes fill the drop list through SetChestInfo. `_buyState` marks a pending purchase or ad
 * refresh, and while it is set OnCloseWindow refuses to hide the window. Awake must run before
 * either configure method, because it fetches the Animator they drive.
 */
using System;
using System.Net.Mime;
using Core;
using Core.Helpers;
using Core.Metrica;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace UI.UGUI
{
	public class MatchPanelChestDetailsWindow : MonoBehaviour
	{
		#region Fields

		[SerializeField] protected AdsButton adsButton;
		
		[SerializeField] protected Text curentUnlockTimeLabel = null;
		[SerializeField] protected Text openNowPriceLabel = null;
		
		[SerializeField] protected ChestUIHandler chestPreview= null;
		[SerializeField] protected GameObject dropInfoItemsContainer = null;
		[SerializeField] protected GameObject dropInfoItemPrefab = null;
		[SerializeField] protected Color highlightedItemColor;
		[SerializeField] protected Color nonHighlightedItemColor;

		[SerializeField] protected AudioClip clickChestClip;
		
		[SerializeField] protected Text buyChestTypeTitleLabel;
    	[SerializeField] protected Text buyChestPriceLabel;
		[SerializeField] protected GameObject buyChestProgressAnimation;
		[SerializeField] protected Button buyChestButton;
		[SerializeField] protected Button buyFreeChestButton;

		[SerializeField] protected Button showAdsButton;
		[SerializeField] protected Button openNowButton;
		
		
		[SerializeField] protected Text allOpenTime = null;

		/// <summary>
		/// Assigned in Awake; the public configure methods dereference it, so they fail if called
		/// before Awake.
		/// </summary>
		private Animator _animator = null;
		/// <summary>
		/// Set only by SetChest and read by fast open, the timer, the price refresh and the ad
		/// refresh; UpdateTimer and UpdateFastOpenPrice return early while it is null.
		/// </summary>
		private ChestContainerInfo _containerInfo;
		private ChestType _chestType;
		/// <summary>
		/// True while a purchase or ad refresh is in flight; OnCloseWindow ignores close requests
		/// until it is cleared.
		/// </summary>
		private bool _buyState = false;

		/// <summary>
		/// Set after a free chest purchase completes and cleared on logout, so IsItFreeChest
		/// returns false for the rest of the session.
		/// </summary>
		private bool isFreeChestOpened;
		[SerializeField] private ChestsPreviewPanelUIHandler chestPreviewUIPanel;
		#endregion

		#region Public methods

		public void SetChest(ChestContainerInfo containerInfo)
		{
			// Any exception is logged rather than thrown, which can leave the window partly
			// configured.
			try
			{
				_buyState = false;
				_containerInfo = containerInfo;

				buyChestProgressAnimation.SetActive(false);
				
				// Initial price from the opening duration; Update overwrites it every frame with
				// GetChestActualPrice.
				openNowPriceLabel.text = Core.ClientMigration.Math.SkipsEntitiesMathHelper.CalculateCost(containerInfo.openingDuration).ToString();
				allOpenTime.text = StringFormatHelper.TimeSpanForGay(containerInfo.OpeningDuration, false, 2);

				// Stale triggers from an earlier configuration are cleared so they can't fire
				// alongside the new one.
				_animator.ResetTrigger("default");
				_animator.ResetTrigger("opening");
				_animator.ResetTrigger("shop");

				_animator.ResetTrigger("buy-chest");
				_animator.ResetTrigger("free");

				_animator.SetTrigger(containerInfo.IsClosed() ? "opening-other" : "opening-instant");

				UpdateTimer();
				chestPreview.SetChest(_containerInfo.containerId, _containerInfo.containerCatalogItemId);

				var itemInstance = PlayFabInventoryCtrl.GetItemByInstanceId(containerInfo.containerId);
				// If the container isn't in the inventory, the drop list is just cleared and the
				// ads button keeps its previous chest.
				if (itemInstance == null)
				{
					SetChestInfo(null);
				}
				else
				{
					
					adsButton.ConfigureChestSpeedUpAds(itemInstance.ItemInstanceId);
					var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(itemInstance.CatalogVersion,
						itemInstance.ItemId);
					SetChestInfo(catalogItem);
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("ChestDetail: " + ex);
			}
		}

		private bool IsItFreeChest(ChestType chestType)
		{
			// Example: for Chest_All_In_Common with no ConditionsKingdom entry the result is true;
			// if that JSON object has a "Chest_All_In_Common" key it is false; any other chest
			// type is false.
			if (isFreeChestOpened) return false;
			
			if (chestType != ChestType.Chest_All_In_Common)
			{
				return false;
			}
			
			var userData = PlayFabUserInfoCtrl.userReadOnlyData;
			if (userData.ContainsKey("ConditionsKingdom"))
			{
				var dic = JsonWrapper.DeserializeObject<JsonObject>(userData["ConditionsKingdom"].Value);
				return !dic.ContainsKey(chestType.ToString());
			}
			else
			{
				return true;
			}
		}

		public void ConfigureForBuyChest(ChestType chestType)
		{
			_chestType = chestType;
			_buyState = false;
			_animator.ResetTrigger("default");
			_animator.ResetTrigger("opening");
			_animator.ResetTrigger("shop");

			// The free layout and the paid layout are mutually exclusive, so the trigger for the
			// other one is reset.
			if (IsItFreeChest(chestType))
			{
				_animator.ResetTrigger("buy-chest");
				_animator.SetTrigger("free");
			}
			else
			{
				_animator.ResetTrigger("free");
				_animator.SetTrigger("buy-chest");
			}
	
			buyChestProgressAnimation.SetActive(false);
			
			// Restores the buttons that BuyChestLogic hides during a purchase.
			buyChestButton.gameObject.SetActive(true);
			buyFreeChestButton.gameObject.SetActive(true);

			var identifier = PlayFabChestsCtrl.ChestTypeToChestItemId(chestType);
			var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("chests", identifier);
			// When the catalog item is missing, the labels and drop list keep whatever they showed
			// before.
			if (catalogItem != null)
			{
				JsonObject customData = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);
				if (customData != null && customData.ContainsKey("info"))
				{
					var titleString = (customData["info"] as JsonObject)["title"] as string;
					buyChestTypeTitleLabel.text = Localization.Get(titleString);
					// Shows the raw cost string from custom data, even when OnBuyChestPress will
					// charge zero for a free chest.
					buyChestPriceLabel.text = customData[PlayFabChestsCtrl.CHEST_CONTAINER_PURCHASE_COST_KEY] as string;
					SetChestInfo(catalogItem);
					chestPreview.SetChest(string.Empty, identifier);
				}

				if (customData != null &&
				    customData.ContainsKey(PlayFabChestsCtrl.CHEST_CONTAINER_OPENING_DURATION_KEY))
				{
					int openingDuration = customData.ContainsKey(PlayFabChestsCtrl.CHEST_CONTAINER_OPENING_DURATION_KEY)
						? Convert.ToInt32(customData[PlayFabChestsCtrl.CHEST_CONTAINER_OPENING_DURATION_KEY])
						: 0;
					// The duration is in seconds; 3600 becomes a one-hour TimeSpan.
					allOpenTime.text = Core.Helpers.StringFormatHelper.TimeSpanForGay(new TimeSpan(0, 0, openingDuration), false, 2);
				}
			}
		}

		#endregion

		#region Private methods
		private void SetChestInfo(CatalogItem catalogToken)
		{
	
			// Destroy only takes effect at the end of the frame, so DetachChildren is what empties
			// the container at once, leaving the new rows as its only children.
			var children = UIExtensions.GetChildList(dropInfoItemsContainer);
			foreach (var child in children)
			{
				Destroy(child.gameObject);
			}

			dropInfoItemsContainer.transform.DetachChildren();
			
			if (catalogToken != null)
			{
				JsonObject customData = JsonWrapper.DeserializeObject<JsonObject>(catalogToken.CustomData);
				if (customData != null && customData.ContainsKey("DropInfo"))
				{
					// Each entry supplies an itemCategory localization key and a highlight value;
					// a value above 0 gets the highlight color and shows the row's image.
					JsonArray itemDropInfoArray = customData["DropInfo"] as JsonArray;
					for (int i = 0; i < itemDropInfoArray.Count; i++)
					{
						JsonObject dropItemInfo = itemDropInfoArray[i] as JsonObject;
						GameObject dropInfo = UIHelper.AddChild(dropInfoItemsContainer.gameObject, dropInfoItemPrefab);
						dropInfo.GetComponentInChildren<Text>().text = Localization.Get(dropItemInfo["itemCategory"] as string);
						bool highlight = int.Parse(Localization.Get(dropItemInfo["highlight"] as string)) > 0;
						dropInfo.GetComponentInChildren<Text>().color = highlight ? highlightedItemColor : nonHighlightedItemColor;
						dropInfo.GetComponentInChildren<Image>().gameObject.SetActive(highlight);
					}
				}
			}
		}

		public void OnFastOpenChestConfirm()
		{
			// The server's current price wins; 0 falls back to the cached fastOpenCost. If the
			// "MO" balance is too low, the window switches to the shop layout instead.
			int fastOpenCost = PlayFabChestsCtrl.GetChestActualPrice(_containerInfo.containerId);
			if (fastOpenCost == 0)
			{
				fastOpenCost = _containerInfo.fastOpenCost;
			}
			if (fastOpenCost > PlayFabUserInfoCtrl.GetCurrency("MO"))
			{
				_animator.ResetTrigger("default");
				_animator.ResetTrigger("opening");
				_animator.ResetTrigger("free");
				_animator.SetTrigger("shop");
			}
			else
			{
				UIHelper.PlayAudioClip(clickChestClip);
				WindowManager.GetWindow<MatchPanelChestsUIHandler>().FastOpenChestConfirm(_containerInfo);
				
				OnCloseWindow();
			}
		}

		public void OnBuyChestPress()
		{
			DynamicTutorialsController.Instance.StopSpecificTutorialEvent(DynamicTutorialType.OpenFirstChestTutorial,
				DynamicTutorialStepType.ConfirmBuyFreeChestButton);
			
			// Example: with a limit of 4 and 4 containers held, only the error is shown and
			// nothing is bought.
			var allContainersInfo = PlayFabChestsCtrl.GetAllContainersInfoList();
			int currentChestsCount = allContainersInfo.Count;
			var maxChestCount = PlayFabChestsCtrl.ChestLimit();
			if (currentChestsCount < maxChestCount)
			{
				int money = PlayFabUserInfoCtrl.GetCurrency("GD");
				int cost = PlayFabChestsCtrl.PurchaseCostOfChestWithType(_chestType);
				
				// A free chest costs 0, so it always passes the money check.
				if (IsItFreeChest(_chestType))
				{
					cost = 0;
				}
				
				if (money >= cost)
				{
					BuyChestLogic(false);
				}
				else
				{
					// Passes the shortfall, e.g. 50 gold against a cost of 120 gives 70; if the
					// user accepts, the purchase runs with currency transfer.
					NotificationViewManager.ShowInsufficientFundsWindow(cost - money,
						InsufficientFundsWindowType.Details,
						() => { BuyChestLogic(true); });
					OnCloseWindow();
				}
			}
			else
			{
				NotificationViewManager.ShowErrorWindow(Localization.Get("playfab_max_chests_count_exceeded"));
			}
		}

		/// <summary>
		/// Puts the window in its busy state while the ad plays.
		/// </summary>
		private void OnAdsButtonClick()
		{
			EnableAdsUI(false);
		}

		private void ShowAdsCallback(bool result)
		{
			if (result)
			{
				// On success it subscribes for one chest refresh; OnChestsUpdate removes the
				// handler again.
				PlayFabChestsCtrl.onChestsUpdate += OnChestsUpdate;
				PlayFabChestsCtrl.UpdateChestContainersInfo();
			}
			else
			{
				EnableAdsUI(true);
			}
		}

		private void OnChestsUpdate(bool res)
		{
			EnableAdsUI(true);
			PlayFabChestsCtrl.onChestsUpdate -= OnChestsUpdate;
			
			// An open date already past means the ad cut the remaining time to zero, so the window
			// closes; otherwise it stays open.
			var openingDurationReducedToZero = PlayFabChestsCtrl.GetChestOpenDate(_containerInfo.containerId) < PlayFabCtrl.ServerTime;
			if (openingDurationReducedToZero)
			{
				OnCloseWindow();
			}
		}
		
		private void EnableAdsUI(bool value)
		{
			// false means busy: the progress animation shows and the open/ad buttons hide.
			_buyState = !value;
			buyChestProgressAnimation.SetActive(!value);
			openNowButton.gameObject.SetActiveSafe(value);
			showAdsButton.gameObject.SetActiveSafe(value);
		}

		private void BuyChestLogic(bool transferCurrency)
		{
			buyChestProgressAnimation.SetActive(true);
			buyChestButton.gameObject.SetActive(false);
			buyFreeChestButton.gameObject.SetActive(false);
			_buyState = true;
			// The callback ignores result and error. The free check runs again before
			// isFreeChestOpened is set, and `_buyState` is cleared before OnCloseWindow so the
			// close takes effect.
			PlayFabChestsCtrl.BuyChestContainerWithType(_chestType,
				(bool result, PlayFabError error) =>
				{
					if(IsItFreeChest(_chestType))
					{
						PlayFabUserInfoCtrl.UpdateUserInfo();
						isFreeChestOpened = true;

						chestPreviewUIPanel.ForceCloseFreeButton();
					}
					
					_buyState = false;
					buyChestProgressAnimation.SetActive(false);
					buyChestButton.gameObject.SetActive(true);
					buyFreeChestButton.gameObject.SetActive(true);
					OnCloseWindow();
					DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.OpenFirstChestTutorial,
						DynamicTutorialStepType.ConfirmReturnForChestRewards);
				}, transferCurrency);
		}
		
		/// <summary>
		/// Only deactivates the window, so its fields survive until the next configure call.
		/// </summary>
		public void OnCloseWindow()
		{
			if (!_buyState)
			{
				gameObject.SetActive(false);
			}
		}

		public void OnGoToShop()
		{
			OnCloseWindow();
			Metrica.ReportEventShopEnter("ChestDetailGoToShop");
			WindowManager.PushPanel(PanelType.ShopPanel);
		}

		private void UpdateTimer()
		{
			if (_containerInfo == null || curentUnlockTimeLabel == null)
			{
				return;
			}
			// An opening chest shows its remaining time; any other shows the full duration in
			// seconds.
			if (_containerInfo.IsOpening())
			{
				curentUnlockTimeLabel.text = StringFormatHelper.TimeSpanForGay(
					ChestUIHandler.GetTimeForOpen(_containerInfo.containerId), false, 2);
			}
			else
			{
				TimeSpan openingDurationAsTimeSpan = new TimeSpan(0, 0, _containerInfo.openingDuration);
				curentUnlockTimeLabel.text = StringFormatHelper.TimeSpanForGay(openingDurationAsTimeSpan, false, 2);
			}
		}

		private void UpdateFastOpenPrice()
		{
			if (_containerInfo == null || openNowPriceLabel == null)
			{
				return;
			}
			// Refreshed every frame so the label follows the price as time remaining drops.
			var price = PlayFabChestsCtrl.GetChestActualPrice(_containerInfo.containerId);
			
			openNowPriceLabel.text = price.ToString();
		}

		[UsedImplicitly]
		private void Awake()
		{
			_animator = GetComponent<Animator>();
			// Wired once: ad results go to ShowAdsCallback and clicks to OnAdsButtonClick. The
			// logout handler is removed again in OnDestroy.
			adsButton.InitializeAdsButton(AdsCtrl.AdsType.ChestSpeedUpAds, ShowAdsCallback, OnAdsButtonClick);
			PlayFabLoginCtrl.onLogOut += OnLogOut;
			
		}

		private void OnLogOut()
		{
			isFreeChestOpened = false;
		}

		private void OnDestroy()
		{
			PlayFabLoginCtrl.onLogOut -= OnLogOut;
		}

		[UsedImplicitly]
		private void Update()
		{
			// Both refreshes run every frame in either mode and return early when nothing is set.
			UpdateTimer();
			UpdateFastOpenPrice();
		}

		#endregion
	}
}
