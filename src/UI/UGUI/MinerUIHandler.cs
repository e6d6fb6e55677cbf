/*
 * Drives one miner card or popup from a MinerUIInfo. ConfigureMinerUI fills static text, icons and
 * prices, then switches between the sale layout and the active-miner layout. Buying or claiming
 * first calls ShowProgression, which sets the requested flag so later ConfigureMinerUI calls are
 * ignored; BuyMinerCallback clears it, rebuilds the view and fires the close button's listeners.
 * Update polls the saved info every frame to refresh timers and toggle the claim and close
 * buttons, and prices are rebuilt when the purchase module reports initialization.
 */
using System;
using Assets.Scripts.UI.Common;
using Core.Helpers;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using UI.UGUI.Offers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UI.UGUI
{
	public class MinerUIHandler : MonoBehaviour
	{
		/// <summary>
		/// Looks up the Animator on first use and keeps it in the animator field for later reads.
		/// </summary>
		private Animator Animator
		{
			get
			{
				if (this.animator == null)
				{
					this.animator = GetComponent<Animator>();
				}
				return this.animator;
			}
		}

		/// <summary>
		/// False when no info has been configured yet, because the null-conditional yields null,
		/// which does not equal true.
		/// </summary>
		public bool IsNextPartReady
		{
			get
			{
				return this.savedMinerUIInfo?.IsNextPartReady() == true;
			}
		}

		[SerializeField]
		private Text titleText;

		[SerializeField]
		private Text bonusValueText;

		[SerializeField]
		private Text oldPriceText;

		[SerializeField]
		private GameObject progressionObject;

		[SerializeField]
		private RectTransform windowTransform;

		[SerializeField]
		[FormerlySerializedAs("priceUiDetails")]
		private PriceUIDetails[] buttonPriceUIDetails;

		[SerializeField]
		private PriceUIDetails[] instantPriceUIDetails;

		[SerializeField]
		private PriceUIDetails[] perDayPriceUIDetails;

		[SerializeField]
		private PriceUIDetails[] perDayPriceUIDetails_SecondCurrency;

		[SerializeField]
		private PriceUIDetails[] oldPriceUIDetails;

		[SerializeField]
		private Text[] longTimeText;

		[Space]
		[SerializeField]
		private Text nextRewardTimer;

		[SerializeField]
		private Text lifeTimeTimer;

		[SerializeField]
		private Transform graphicHolder;

		[SerializeField]
		private RectMask2D rectMask2D;

		[SerializeField]
		private GameObject commonInfoPart;

		[SerializeField]
		private GameObject bottomPart;

		[SerializeField]
		private GameObject bonusPart;

		[SerializeField]
		private GameObject activeMinerInfoPart;

		[SerializeField]
		private GameObject activeBottomInfoPart;

		[SerializeField]
		private Text grantedCurrencyCountText;

		[SerializeField]
		private Text grantedCurrencyCountText_SecondCurrency;

		[SerializeField]
		private Button closeButton;

		[SerializeField]
		private Button claimButton;

		/// <summary>
		/// Null until ConfigureMinerUI runs; Update and its helpers return early while it is null,
		/// but RefreshMinerPrice and OnClickBuyButton read it directly.
		/// </summary>
		private MinerUIInfo savedMinerUIInfo;

		[SerializeField]
		private Image detailsImage;

		[SerializeField]
		private Image moneyImage;

		[SerializeField]
		private Image detailsImage_SecondCurrency;

		[SerializeField]
		private Image moneyImage_SecondCurrency;

		/// <summary>
		/// True from ShowProgression until BuyMinerCallback; while set, ConfigureMinerUI returns
		/// without changing anything.
		/// </summary>
		private bool requested;
		private Animator animator;

		[SerializeField]
		private Text discountTimerText;

		/// <summary>
		/// Ignored while a buy or claim is in flight, so the progression state stays until
		/// BuyMinerCallback clears the flag.
		/// </summary>
		public void ConfigureMinerUI(MinerUIInfo minerUIInfo)
		{
			if (this.requested)
			{
				return;
			}

			this.savedMinerUIInfo = minerUIInfo;
			this.ConfigureStaticInfo(this.savedMinerUIInfo);
			this.ConfigureMinerWithViewMode(minerUIInfo.MinerViewMode);
		}

		/// <summary>
		/// The active-miner layout shows only the two active parts and disables the Animator; sale
		/// and popup layouts show the common, bottom and bonus parts and rely on the animator state
		/// chosen in SetInfoForSale.
		/// </summary>
		private void ConfigureMinerWithViewMode(MinerViewMode viewMode)
        {
            this.activeMinerInfoPart.SetActive(viewMode == MinerViewMode.ViewForActiveMiner);
            this.activeBottomInfoPart.SetActive(viewMode == MinerViewMode.ViewForActiveMiner);
            this.bottomPart.SetActive(viewMode != MinerViewMode.ViewForActiveMiner);
            this.commonInfoPart.SetActive(viewMode != MinerViewMode.ViewForActiveMiner);
            this.bonusPart.SetActive(viewMode != MinerViewMode.ViewForActiveMiner);
            this.rectMask2D.enabled = false;
            this.Animator.enabled = (viewMode != MinerViewMode.ViewForActiveMiner);
            switch (viewMode)
            {
                case MinerViewMode.ViewForActiveMiner:
                    return;
                case MinerViewMode.ViewForSale:
                case MinerViewMode.ViewForPopup:
                    this.SetInfoForSale(this.savedMinerUIInfo);
                    // Removing before adding keeps a single subscription when the same handler is
                    // configured again after a purchase.
                    PlayFabMinerCtrl.OnBuyNewMiner -= BuyMinerFromPopupCallback;
                    PlayFabMinerCtrl.OnBuyNewMiner += BuyMinerFromPopupCallback;
                    break;
            }
        }

        /// <summary>
        /// Rebuilds only the button price and old price, using the IAP that DiscountMiner selects;
        /// savedMinerUIInfo must already be set.
        /// </summary>
        public void RefreshMinerPrice()
        {
            this.ConfigurePrices(this.buttonPriceUIDetails, "RM", PurchasableItemsManager.GetLocalizedPrice(this.savedMinerUIInfo.GetIAP()));

            PurchasableItemInfo purchasableItemInfo = PurchasableItemsManager.GetPurchasableItemInfo(this.savedMinerUIInfo.GetIAP());
            string iapOldPrice = OfferUIInfo.GetFormatedIAPOldPrice(purchasableItemInfo?.IAPItemId, this.savedMinerUIInfo.OriginalPrice, this.savedMinerUIInfo.GetBuyPrice());
            this.ConfigurePrices(this.oldPriceUIDetails, "RM", iapOldPrice);
        }

        private void SetInfoForSale(MinerUIInfo minerUIInfo)
		{
			foreach (Text text in this.longTimeText)
			{
				// LifeTimeDays is passed as the single format argument to the localized string.
				text.text = string.Format(Localization.Get("miner_within_days"), minerUIInfo.LifeTimeDays);
			}
			this.ConfigurePrices(this.buttonPriceUIDetails, "RM", PurchasableItemsManager.GetLocalizedPrice(this.savedMinerUIInfo.GetIAP()));
			this.ConfigurePrices(this.instantPriceUIDetails, minerUIInfo.CurrencyInstantName, minerUIInfo.CurrencyInstantCount.ToString());
			// Shows the total over the lifetime, not the daily amount, e.g. 5 per day over 30 days
			// shows 150; CurrenciesPerDay must hold at least one entry.
			this.ConfigurePrices(this.perDayPriceUIDetails, minerUIInfo.CurrenciesPerDay[0].CurrencyName, minerUIInfo.CurrenciesPerDay[0].GetCurrencyForAllTimeCount(minerUIInfo.LifeTimeDays).ToString());
			if (minerUIInfo.HasSecondCurency)
			{
				this.ConfigurePrices(this.perDayPriceUIDetails_SecondCurrency, minerUIInfo.CurrenciesPerDay[1].CurrencyName, minerUIInfo.CurrenciesPerDay[1].GetCurrencyForAllTimeCount(minerUIInfo.LifeTimeDays).ToString());
			}
			else
			{
				// Without a second currency every second-currency price element is hidden,
				// whatever its currency.
				foreach (PriceUIDetails priceUIDetails in this.perDayPriceUIDetails_SecondCurrency)
				{
					priceUIDetails.EnableObjects(false);
				}
			}
			// State names must exist in the animator controller: TwoCurrencies when a second
			// per-day currency exists, otherwise OneCurrency.
			string stateName = minerUIInfo.HasSecondCurency ? "TwoCurrencies" : "OneCurrency";
			this.Animator.Play(stateName);
			PurchasableItemInfo purchasableItemInfo = PurchasableItemsManager.GetPurchasableItemInfo(minerUIInfo.GetIAP());
			string iapOldPrice = OfferUIInfo.GetFormatedIAPOldPrice(purchasableItemInfo?.IAPItemId, minerUIInfo.OriginalPrice, minerUIInfo.GetBuyPrice());
			this.ConfigurePrices(this.oldPriceUIDetails, "RM", iapOldPrice);
		}

		/// <summary>
		/// Each call adds another listener, so repeated calls run every registered callback on
		/// close; a null callback makes its listener do nothing.
		/// </summary>
		public void SetActionOnCloseMiner(Action callback)
		{
			this.closeButton.onClick.AddListener(delegate()
			{
				if (callback == null)
				{
					return;
				}
				callback();
			});
		}

		/// <summary>
		/// Hides the buttons, progress indicator, reward graphic and timer texts; UpdateButtons
		/// reveals the ones the active layout needs on later frames.
		/// </summary>
		private void ConfigureStaticInfo(MinerUIInfo minerInfo)
		{
			this.CreateGraphicForReward(minerInfo);
			this.progressionObject.SetActive(false);
			this.bonusValueText.text = minerInfo.GetBenefit().ToString();
			this.progressionObject.SetActive(false);
			this.closeButton.gameObject.SetActive(false);
			this.claimButton.gameObject.SetActive(false);
			// When the settings carry no name, the title keeps whatever text it already has.
			if (minerInfo.NameLocalizationKey != null)
			{
				this.SetTitle(minerInfo.NameLocalizationKey);
			}
			this.graphicHolder.gameObject.SetActive(false);
			this.discountTimerText.enabled = false;
			this.grantedCurrencyCountText.enabled = false;
			this.grantedCurrencyCountText_SecondCurrency.enabled = false;
		}

		private void CreateGraphicForReward(MinerUIInfo minerInfo)
		{
			uint currencyCount = minerInfo.CurrenciesPerDay[0].CurrencyCount;
			string currencyName = minerInfo.CurrenciesPerDay[0].CurrencyName;
			// The icon follows the currency code: GD shows detailsImage, MO shows moneyImage, and
			// any other code shows neither.
			this.detailsImage.enabled = (currencyName == "GD");
			this.moneyImage.enabled = (currencyName == "MO");
			this.grantedCurrencyCountText.text = currencyCount.ToString();
			if (minerInfo.HasSecondCurency)
			{
				uint currencyCount_SecondCurrency = minerInfo.CurrenciesPerDay[1].CurrencyCount;
				string currencyName_SecondCurrency = minerInfo.CurrenciesPerDay[1].CurrencyName;
				this.detailsImage_SecondCurrency.enabled = (currencyName_SecondCurrency == "GD");
				this.moneyImage_SecondCurrency.enabled = (currencyName_SecondCurrency == "MO");
				this.grantedCurrencyCountText_SecondCurrency.text = currencyCount_SecondCurrency.ToString();
				return;
			}
			// With one currency, both second-currency icons are turned off.
			this.detailsImage_SecondCurrency.enabled = (this.moneyImage_SecondCurrency.enabled = false);
		}

		private void SetTitle(string localizationKey)
		{
			this.titleText.text = Localization.Get(localizationKey);
            this.titleText.GetComponent<UILocalizedText>().enabled = false;
		}

		/// <summary>
		/// Each element is shown and given priceString only if CompareCurrency matches
		/// currencyName; all others are hidden, so several elements may match at once.
		/// </summary>
		private void ConfigurePrices(PriceUIDetails[] priceUIElements, string currencyName, string priceString)
		{
			foreach (PriceUIDetails priceDetails in priceUIElements)
			{
				bool compareCurrency = priceDetails.CompareCurrency(currencyName);
				if (compareCurrency)
				{
					priceDetails.EnableObjects(true);
					priceDetails.SetPrice(priceString);
				}
				else
				{
					priceDetails.EnableObjects(false);
				}
			}
		}

		/// <summary>
		/// Handler for the static OnBuyNewMiner event, which carries no result, so success is
		/// passed on as true.
		/// </summary>
		private void BuyMinerFromPopupCallback()
		{
			this.BuyMinerCallback(true);

			this.closeButton.onClick?.Invoke();
		}

		/// <summary>
		/// Buy completion is not passed as a callback; it arrives through OnBuyNewMiner, which is
		/// subscribed only in sale or popup mode.
		/// </summary>
		public void OnClickBuyButton()
		{
			this.ShowProgression();

            PlayFabMinerCtrl.BuyMainer(savedMinerUIInfo.GetIAP());
        }

		/// <summary>
		/// The claim result comes back through BuyMinerCallback, which does not read the flag.
		/// </summary>
		public void OnClickClaimButton()
		{
            this.ShowProgression();

            PlayFabMinerCtrl.GiveOutPartMiner(this.BuyMinerCallback);
        }

		/// <summary>
		/// requested must be cleared before ConfigureMinerUI, or that call would return early and
		/// leave the progression view showing.
		/// </summary>
		private void BuyMinerCallback(bool result)
		{
			this.requested = false;
			this.progressionObject.SetActive(false);
			this.ConfigureMinerUI(this.savedMinerUIInfo);
			this.closeButton.onClick.Invoke();
		}

		/// <summary>
		/// Hides the price buttons and both action buttons before showing progress; setting
		/// requested blocks reconfiguration until the callback arrives.
		/// </summary>
		private void ShowProgression()
        {
            foreach (var item in buttonPriceUIDetails)
            {
                item.EnableObjects(false);
            }

            this.claimButton.gameObject.SetActive(false);
            this.closeButton.gameObject.SetActive(false);
            this.progressionObject.SetActive(true);
            this.requested = true;
        }

		/// <summary>
		/// Polled every frame; both helpers return early when no info is configured.
		/// </summary>
		private void Update()
		{
			this.UpdateTimers(this.savedMinerUIInfo);
			this.UpdateButtons(this.savedMinerUIInfo);
		}

		#region Unity lifecycle

		protected void Awake()
		{
			PurchaseModule.OnInitializeCallback += this.PurchaserOnOnInitializeCallback;
		}

		/// <summary>
		/// Also drops the static OnBuyNewMiner handler so a destroyed card is not called after a
		/// later purchase.
		/// </summary>
		protected void OnDestroy()
		{
			PurchaseModule.OnInitializeCallback -= this.PurchaserOnOnInitializeCallback;
            PlayFabMinerCtrl.OnBuyNewMiner -= this.BuyMinerFromPopupCallback;
		}

		#endregion

		/// <summary>
		/// Reruns RefreshMinerPrice when the purchase module reports initialization, since
		/// localized prices come from PurchasableItemsManager.
		/// </summary>
		private void PurchaserOnOnInitializeCallback()
		{
			this.RefreshMinerPrice();
		}

		/// <summary>
		/// Timers tick only in the active-miner layout and while its info part is active; when a
		/// date is missing, that timer keeps its last text.
		/// </summary>
		private void UpdateTimers(MinerUIInfo uiInfo)
		{
			if (uiInfo == null || uiInfo.MinerViewMode != MinerViewMode.ViewForActiveMiner)
			{
				return;
			}

			if (activeMinerInfoPart.activeSelf)
			{
				if (uiInfo.NextPartDate.HasValue)
				{
					this.nextRewardTimer.enabled = true;
					// NextPartWithServerTimeDifference also reads EndTime.Value, so an active
					// miner with a next-part date needs an expiration too.
					this.nextRewardTimer.text = StringFormatHelper.TimeSpanForGay(uiInfo.NextPartWithServerTimeDifference, false, 2u);
				}
			}

			if (activeMinerInfoPart.activeSelf)
            {
                if (uiInfo.EndTime.HasValue)
                {
                    // Shows the remaining span from server time to expiration, formatted as days.
                    lifeTimeTimer.text = PlayFabUtilities.GetDaysFromTimeSpan(uiInfo.EndTime.Value - PlayFabCtrl.ServerTime);
                }
            }
        }

		private void UpdateButtons(MinerUIInfo uiInfo)
		{
			if (uiInfo == null)
			{
				return;
			}

			// Sale and popup layouts show only the discount countdown: empty once server time
			// passes DiscountExpiredDate, otherwise the remaining span.
			if (uiInfo.MinerViewMode != MinerViewMode.ViewForActiveMiner)
			{
				this.discountTimerText.enabled = uiInfo.DiscountMiner;
				if (PlayFabCtrl.ServerTime > PlayFabMinerCtrl.DiscountExpiredDate)
				{
					this.discountTimerText.text = string.Empty;
				}
				else
				{
					var leftTime = PlayFabMinerCtrl.DiscountExpiredDate - PlayFabCtrl.ServerTime;
					this.discountTimerText.text = StringFormatHelper.TimeSpanForGay(leftTime, false, 2u);
				}
				return;
			}
			// While a claim is in progress, the buttons are left as ShowProgression set them.
			if (this.progressionObject.activeSelf)
			{
				return;
			}
			this.graphicHolder.gameObject.SetActive(true);
			this.grantedCurrencyCountText.enabled = true;
			this.grantedCurrencyCountText_SecondCurrency.enabled = uiInfo.HasSecondCurency;
			// Claim and close swap only when the wanted button is not already active, so SetActive
			// is not repeated every frame.
			if (uiInfo.IsNextPartReady())
			{
				if (!this.claimButton.gameObject.activeSelf)
				{
					this.claimButton.gameObject.SetActive(true);
					this.closeButton.gameObject.SetActive(false);
				}
			}
			else if (!this.closeButton.gameObject.activeSelf)
			{
				this.claimButton.gameObject.SetActive(false);
				this.closeButton.gameObject.SetActive(true);
			}
		}
	}
}
