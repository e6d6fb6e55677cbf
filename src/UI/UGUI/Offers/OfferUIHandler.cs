/*
 * Renders one offer card from an OfferUIInfo. ConfigureOfferUI stores the info, then fills the
 * fixed texts, the purchase counter and the one price block that matches the currency.
 * CreateSlotsFromPattern adds OfferSlot children as big or small slots, and small items share a
 * slot until it reports Filled. IsOfferExpired is polled to refresh the timer text. A purchase
 * starts in OnClickBuyButton, and its result comes back through the static
 * OffersPurchaseManager.BuyCallBack, which is subscribed in Awake and removed in OnDestroy.
 */
using System;
using System.Linq;
using Assets.Scripts.UI.Common;
using Core;
using Core.Helpers;
using JetBrains.Annotations;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI.Offers
{
    public class OfferUIHandler : MonoBehaviour
    {
        [SerializeField]
        private GameObject offerSlotPrefab;

        [SerializeField]
        private Text timerText;

        [SerializeField]
        private Text bonusValueText;

        [SerializeField]
        private Text oldPriceText;

        [SerializeField]
        private Image oldPriceBillsImage;

        [SerializeField]
        private GameObject progressionObject;

        [SerializeField]
        private Text itemsLeftCounter;

        [SerializeField]
        private Text titleText;

        [SerializeField]
        private PriceUIDetails[] offerPriceUIDetails;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private GameObject bonusBlock;

        [SerializeField]
        private GameObject pricesBlock;

        /// <summary>
        /// Once set, this stays true, and IsOfferExpired returns before it looks at EndTime again.
        /// A later end time passed through UpdateCounterAndTimerEndValue cannot revive the card.
        /// </summary>
        private bool offerExpired;

        /// <summary>
        /// Set by ConfigureForInfoPreview. It makes BuyOfferCallback ignore results, so the preview
        /// layout is never replaced by ConfigureOfferUI.
        /// </summary>
        private bool isPreviewOffer;

        private JsonObject savedOfferJson;

        [SerializeField]
        private RectMask2D rectMask2D;

        /// <summary>
        /// The small slot that takes the next small item. A new slot is created when this is null
        /// or already Filled.
        /// </summary>
        private OfferSlot lastCreatedSmallSlot;

        /// <summary>
        /// OfferUIInfo is a struct, so this is the handler's own copy. Until ConfigureOfferUI runs,
        /// its Id is null, and so is OfferId.
        /// </summary>
        private OfferUIInfo savedOfferUIInfo;

        public string OfferId
        {
            get
            {
                return savedOfferUIInfo.Id;
            }
        }

        /// <summary>
        /// Invoked from OnDestroy with this handler as the argument.
        /// </summary>
        public Action<OfferUIHandler> OnDestroyUiOfferHandler;

        /// <summary>
        /// Only EndTime and the counter come from the argument. The counter uses the argument's
        /// PayCount and BoughtTimes, while the price and items stay as saved. The EndTime getter
        /// subtracts a minute and the setter stores the value as given. So if the argument stores
        /// 12:00, the saved end stores 11:59 and reads as 11:58.
        /// </summary>
        public void UpdateCounterAndTimerEndValue(OfferUIInfo fakeOfferUIInfo)
        {
            savedOfferUIInfo.EndTime = fakeOfferUIInfo.EndTime;
            ConfigureLeftCount(fakeOfferUIInfo);
        }

        public void SetCustomScale(Vector3 scale)
        {
            gameObject.transform.localScale = scale;
        }

        /// <summary>
        /// A null pattern selects the default layout. Otherwise each item is matched to the pattern
        /// character at its own index.
        /// </summary>
        public void CreateSlotsFromPattern(string[] items, [CanBeNull] string pattern)
        {
            if (pattern == null)
            {
                CreateSlotsWithoutPattern(items);
            }
            else
            {
                CreateSlotsWithPattern(items, pattern);
            }
        }

        /// <summary>
        /// The field must be assigned first, because ConfigurePrices reads savedOfferUIInfo rather
        /// than a parameter. ConfigureStaticInfo also hides the mask, the close button and the
        /// title, which undoes a preview layout.
        /// </summary>
        public void ConfigureOfferUI(OfferUIInfo newOfferUIInfo)
        {
            savedOfferUIInfo = newOfferUIInfo;
            ConfigureStaticInfo(savedOfferUIInfo);
            ConfigureLeftCount(savedOfferUIInfo);
            ConfigurePrices();
        }

        /// <summary>
        /// This call also writes the timer text, so it is meant to be called repeatedly. EndTime is
        /// compared with DateTime.UtcNow and is therefore treated as UTC.
        /// </summary>
        public bool IsOfferExpired()
        {
            if (offerExpired)
            {
                return true;
            }

            if (savedOfferUIInfo.EndTime.HasValue)
            {
                TimeSpan remainTimeSpan = savedOfferUIInfo.EndTime.Value - DateTime.UtcNow;
                // Only an end strictly before now counts as expired. An end equal to now still
                // shows a timer.
                if (savedOfferUIInfo.EndTime.Value < DateTime.UtcNow)
                {
                    timerText.text = string.Empty;
                    offerExpired = true;
                    return true;
                }

                timerText.text = StringFormatHelper.TimeSpanForGay(remainTimeSpan, false, 2u);
                return false;
            }

            // An offer with no end time never expires, and its timer stays blank.
            timerText.text = string.Empty;
            return false;
        }

        /// <summary>
        /// Turns the card into a confirmation view. Prices, progression, timer, bonus and counter
        /// are hidden. The mask object is shown with masking turned off, the localized title
        /// "offers_purchase_successful" is set, and the close button is shown and given the
        /// callback.
        /// </summary>
        public void ConfigureForInfoPreview(Action<Button> callback)
        {
            isPreviewOffer = true;
            foreach (PriceUIDetails priceUIDetailse in offerPriceUIDetails)
            {
                priceUIDetailse.EnableObjects(false);
            }

            progressionObject.SetActive(false);
            timerText.enabled = false;
            bonusBlock.SetActive(false);
            pricesBlock.SetActive(false);
            itemsLeftCounter.enabled = false;
            rectMask2D.enabled = false;
            rectMask2D.gameObject.SetActive(true);
            SetTitle("offers_purchase_successful");
            closeButton.gameObject.SetActive(true);
            closeButton.AddListener(callback);
        }

        private void ConfigureStaticInfo(OfferUIInfo offerInfo)
        {
            bonusValueText.text = OffersConfigureHelper.GetBonusValue(offerInfo).ToString();
            oldPriceText.text = offerInfo.GetFormattedOldPrice();
            // The bills icon next to the old price is shown only for hard currency.
            oldPriceBillsImage.enabled = offerInfo.Currency.IsHardCurrency();
            progressionObject.SetActive(false);
            rectMask2D.gameObject.SetActive(false);
            closeButton.gameObject.SetActive(false);
            titleText.enabled = false;
        }

        private void SetTitle(string localizationKey)
        {
            titleText.text = Localization.Get(localizationKey, true);
            // The title's UILocalizedText component is turned off after its text has been set
            // directly here.
            titleText.GetComponent<UILocalizedText>().enabled = false;
            titleText.enabled = true;
        }

        private void ConfigureLeftCount(OfferUIInfo offerInfo)
        {
            // When PayCount is zero or negative, no counter is shown.
            if (offerInfo.PayCount <= 0)
            {
                itemsLeftCounter.enabled = false;
                return;
            }

            // There is no clamping. PayCount 3 with BoughtTimes 1 shows "2/3", and BoughtTimes 4
            // would show "-1/3".
            int leftToBuy = offerInfo.PayCount - offerInfo.BoughtTimes;
            itemsLeftCounter.enabled = true;
            itemsLeftCounter.text = string.Format("{0}/{1}", leftToBuy, offerInfo.PayCount);
        }

        private void ConfigurePrices()
        {
            // IAP offers use the price block named "RM", and all other currencies match by exact
            // name. A block with that name must be configured, because the lookup result is used
            // directly.
            string currentCurrency = savedOfferUIInfo.Currency == "IAP" ? "RM" : savedOfferUIInfo.Currency;
            PriceUIDetails activePriceDetails = offerPriceUIDetails.FirstOrDefault(
                priceDetails => priceDetails.CompareCurrency(currentCurrency));
            activePriceDetails.SetPrice(savedOfferUIInfo.GetFormatedPrice());

            // Every other block is hidden. If two blocks share a name, only the first one is
            // shown.
            foreach (PriceUIDetails priceDetail in offerPriceUIDetails)
            {
                priceDetail.EnableObjects(priceDetail == activePriceDetails);
            }
        }

        private void CreateSlotsWithPattern(string[] items, string pattern)
        {
            for (int i = 0; i < items.Length; i++)
            {
                // && binds tighter than ||. An item is big if its id contains "Character" but not
                // "Chip", or if the pattern has 'X' at its index. With pattern "X.." and items a,
                // b, c, item a is big and b and c are small. Items past the end of the pattern can
                // only become big through the character rule.
                if (items[i].Contains("Character") && !items[i].Contains("Chip") ||
                    pattern.Length > i && pattern[i] == 'X')
                {
                    CreateBigOfferSlot(items[i]);
                }
                else
                {
                    CreateSmallOfferSlot(items[i]);
                }
            }
        }

        private void CreateSlotsWithoutPattern(string[] items)
        {
            // An odd item count makes the first item a full-width big slot, and the flag is
            // cleared after any big slot. With three items a, b, c, a is big and b and c are
            // small. Character items that are not Chips are always big.
            bool isFullRow = items.Length % 2 != 0;
            foreach (string itemId in items)
            {
                if (isFullRow || itemId.Contains("Character") && !itemId.Contains("Chip"))
                {
                    CreateBigOfferSlot(itemId);
                    isFullRow = false;
                }
                else
                {
                    CreateSmallOfferSlot(itemId);
                }
            }
        }

        /// <summary>
        /// Each call adds a new slot. The catalog is tried first, and on a miss a leading "fake:"
        /// is stripped and the unlockable item info is used. The ?. covers a prefab without an
        /// OfferSlot component.
        /// </summary>
        private void CreateBigOfferSlot(string itemId)
        {
            OfferSlot newSlot = CreateOfferSlot();
            CatalogItem catalogItem = GetCatalogItem(itemId);
            if (catalogItem == null)
            {
                if (itemId.StartsWith("fake"))
                {
                    itemId = itemId.Replace("fake:", string.Empty);
                }

                GameplayItemInfo gameplayItemInfo = UnlockableItemsManager.GetGameplayItemInfo(itemId);
                newSlot?.SetItemInfoIntoBigSlot(gameplayItemInfo);
                return;
            }

            newSlot?.SetItemInfoIntoBigSlot(catalogItem);
        }

        private void CreateSmallOfferSlot(string itemId)
        {
            // The slot is created before any lookup, so an item that cannot be found still leaves
            // a new empty slot behind.
            if (lastCreatedSmallSlot == null || lastCreatedSmallSlot.Filled)
            {
                lastCreatedSmallSlot = CreateOfferSlot();
            }

            // Lookup order is catalog, then unlockable item info, then an error log. On the error
            // path the slot gets nothing.
            CatalogItem catalogItem = GetCatalogItem(itemId);
            if (catalogItem != null)
            {
                lastCreatedSmallSlot?.SetItemInfoIntoSmallSlot(catalogItem);
                return;
            }

            if (itemId.StartsWith("fake"))
            {
                itemId = itemId.Replace("fake:", string.Empty);
            }

            GameplayItemInfo gameplayItemInfo = UnlockableItemsManager.GetGameplayItemInfo(itemId);
            if (gameplayItemInfo != null)
            {
                lastCreatedSmallSlot?.SetItemInfoIntoSmallSlot(gameplayItemInfo);
                return;
            }

            UnityEngine.Debug.LogError("Can't find visual for offer! Id= " + itemId);
        }

        /// <summary>
        /// The expected format is "first:second". Any other part count keeps only the first part
        /// and pairs it with "5". So "Sword" becomes ["5","Sword"] and "a:b:c" becomes ["5","a"].
        /// </summary>
        private CatalogItem GetCatalogItem(string item)
        {
            string[] split = item.Split(':');

            if (split.Length != 2)
            {
                split = new[] { "5", split[0] };
            }

            // A '#' in the first part marks a currency. "#GD:100" becomes a local CatalogItem with
            // ItemId "GD" and CustomData "100". Only GD and MO are accepted, and any other name
            // logs an error and returns null.
            if (split[0].Contains('#'))
            {
                string currencyName = split[0].Replace("#", string.Empty);
                if (currencyName != "GD" && currencyName != "MO")
                {
                    UnityEngine.Debug.LogError("Wrong currency pattern in offer!");
                    return null;
                }

                CatalogItem currency = new CatalogItem
                {
                    ItemClass = "currency",
                    ItemId = currencyName,
                    CustomData = split[1]
                };
                return currency;
            }

            // An id such as "fake:Foo" is looked up here with "fake" as the first part. If the
            // catalog returns null, the callers strip the prefix and fall back to unlockable item
            // info.
            return PlayFabCatalogsCtrl.GetCatalogItem(split[0], split[1]);
        }

        private OfferSlot CreateOfferSlot()
        {
            // GetComponent returns null when the prefab has no OfferSlot, which is why callers use
            // ?.
            GameObject go = UIHelper.AddChild(gameObject, offerSlotPrefab);
            OfferSlot newSlot = go.GetComponent<OfferSlot>();
            return newSlot;
        }

        /// <summary>
        /// This hides the prices and shows progression, tells OffersPanel a purchase is pending,
        /// and then creates the ticket. The outcome arrives later in BuyOfferCallback.
        /// </summary>
        public void OnClickBuyButton()
        {
            ShowProgression();
            if (OffersPanel.OnWaitForBuyOfferStatusChanged != null)
            {
                OffersPanel.OnWaitForBuyOfferStatusChanged.Invoke(true);
            }

            OffersPurchaseManager.CreateTicket(savedOfferUIInfo);
        }

        /// <summary>
        /// BuyCallBack is static and reaches every live handler, so results for other offer Ids are
        /// ignored. Success and failure are treated the same. ConfigureOfferUI restores the price
        /// block and hides progression using the saved info, not the info passed in. A preview
        /// handler returns early and never sends the false status.
        /// </summary>
        private void BuyOfferCallback(bool result, OfferUIInfo offer, PlayFabError error)
        {
            if (savedOfferUIInfo.Id != offer.Id)
            {
                return;
            }

            if (isPreviewOffer)
            {
                return;
            }

            ConfigureOfferUI(savedOfferUIInfo);
            if (OffersPanel.OnWaitForBuyOfferStatusChanged != null)
            {
                OffersPanel.OnWaitForBuyOfferStatusChanged.Invoke(false);
            }
        }

        private void ShowProgression()
        {
            foreach (PriceUIDetails priceUIDetails in offerPriceUIDetails)
            {
                priceUIDetails.EnableObjects(false);
            }

            progressionObject.SetActive(true);
        }

        protected void Awake()
        {
            // The event is static, so it holds this handler until OnDestroy removes it.
            OffersPurchaseManager.BuyCallBack += BuyOfferCallback;
        }

        protected void OnDestroy()
        {
            // The listener is told about the destruction before the handler unsubscribes from
            // purchase results.
            if (OnDestroyUiOfferHandler != null)
            {
                OnDestroyUiOfferHandler.Invoke(this);
            }

            OffersPurchaseManager.BuyCallBack -= BuyOfferCallback;
        }
    }
}
