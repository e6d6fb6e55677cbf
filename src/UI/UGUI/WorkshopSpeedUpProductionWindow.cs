/*
 * A popup for finishing a workshop item early, either by paying currency or by watching an ad.
 * Invoking the static OnInstantProduce with a slot index opens it for that slot. While it is open,
 * LateUpdate reads the slot's in-production item each frame, spawns the item graphic once, and
 * recomputes the price and timer. Paying or starting an ad marks a request in progress and swaps
 * the buttons for a progress indicator; the window will not close until the response arrives.
 */
using UnityEngine;
using SolleTia.BackEnd;
using Core.Helpers;
using System;
using UnityEngine.UI;
using PlayFab.ClientModels;

namespace UI.UGUI
{
    public class WorkshopSpeedUpProductionWindow : MonoBehaviour
    {
        /// <summary>
        /// Static delegate shared by all instances. Every awake window adds its handler, so
        /// invoking it opens each one.
        /// </summary>
        public static Action<int> OnInstantProduce;

        [SerializeField]
        private GameObject panel;

        [SerializeField]
        private GameObject progressionObject;

        [SerializeField]
        private GameObject buttonsPanel;

        [SerializeField]
        private Text timerValueText;

        [SerializeField]
        private Text instantProductionPriceText;

        [SerializeField]
        private Image moneyIcon;

        [SerializeField]
        private Image detailsIcon;

        [SerializeField]
        private GameObject graphicHolder;

        [SerializeField]
        private AdsButton adsButton;

        [SerializeField]
        private Text itemName;

        private int slotIndex;
        /// <summary>
        /// True between a request and its response; ClosePanel does nothing while it is set.
        /// </summary>
        private bool requestInProgress;
        /// <summary>
        /// Price and currency last computed by RefreshInProductionHandlerInfo, read when the pay
        /// button is clicked.
        /// </summary>
        private int realPrice;
        private string currencyName;

        private void OnInstantProduceImplementation(int slotIndex)
        {
            this.slotIndex = slotIndex;
            adsButton.ConfigureWorkshopSpeedUpAds(slotIndex);
            panel.SetActive(true);
        }

        public void OnClickInstantProduceButton()
        {
            // Insufficient funds show a warning through the workshop panel, and no request is
            // sent.
            if (!PlayFabUserInfoCtrl.ValidateCurrency(currencyName, realPrice))
            {
                WorkshopPanel.ShowNoMoneyWarning(PlayFabUserInfoCtrl.GetCurrencyMistmatch(currencyName, realPrice), currencyName);
                return;
            }

            OnPlayFabRequest();

            PlayFabWorkshopCtrl.InstantProduceItem(slotIndex, realPrice, InstantProdeceItemCallback);
        }

        private void InstantProdeceItemCallback()
        {
            // The response must be recorded before ClosePanel, which would otherwise return early
            // because a request is still marked in progress.
            OnPlayFabResponse();
            ClosePanel();
        }

        public void ClosePanel()
        {
            if (requestInProgress)
                return;

            panel.SetActive(false);
            graphicHolder.DestroyAllChilds();
        }

        private void Awake()
        {
            progressionObject.SetActive(false);
            OnInstantProduce += OnInstantProduceImplementation;
            adsButton.InitializeAdsButton(AdsCtrl.AdsType.WorkshopSpeedUpAds, ShowAdsCallback, OnClickShowAds);
        }

        private void OnClickShowAds()
        {
            OnPlayFabRequest();
        }

        /// <summary>
        /// The ad result flag is ignored; either outcome restores the buttons.
        /// </summary>
        private void ShowAdsCallback(bool b)
        {
            OnPlayFabResponse();
        }

        void OnDestroy()
        {
            OnInstantProduce -= OnInstantProduceImplementation;
        }

        private void LateUpdate()
        {
            if (!panel.activeSelf)
                return;

            var inProductionItemInfo = WorkshopPanel.GetInProductionItemInfoFromSlot(slotIndex);

            if (inProductionItemInfo != null)
            {
                // The item graphic and name are created only when the holder is empty, so once per
                // opening, since ClosePanel destroys them.
                if (graphicHolder.transform.childCount == 0)
                {
                    var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(inProductionItemInfo.ItemUIInfo.CatalogName, inProductionItemInfo.ItemUIInfo.ItemId);

                    // If the catalog item is not found, the timer and price are not refreshed this
                    // frame either.
                    if (catalogItem == null)
                        return;

                    UIHelper.SetItemDescription(catalogItem, itemName);
                    var workshopItemGraphic = UIFactory.CreateItem(catalogItem, graphicHolder, UIFactory.GraphicType.Workshop);
                    workshopItemGraphic?.SetImageOnCenter();
                }

                RefreshInProductionHandlerInfo(inProductionItemInfo);
            }
            else
            {
                ClosePanel();
            }
        }

        private void OnPlayFabRequest()
        {
            requestInProgress = true;
            progressionObject.SetActive(true);
            buttonsPanel.SetActive(false);
        }

        private void OnPlayFabResponse()
        {
            progressionObject.SetActive(false);
            buttonsPanel.SetActive(true);
            requestInProgress = false;
        }

        private void RefreshInProductionHandlerInfo(WorkshopInProductionItemInfo inProductionItemInfo)
        {
            // Without a ready time, the full duration and the base instant price are shown.
            if (!inProductionItemInfo.InProductionItemInfo.ReadyTime.HasValue)
            {
                int requiredSeconds = inProductionItemInfo.ItemUIInfo.ItemInfo.TimeSeconds;
                TimeSpan requiredTimeSpan = new TimeSpan(0, 0, requiredSeconds);

                currencyName = inProductionItemInfo.ItemUIInfo.ItemInfo.InstantCurrency;
                realPrice = inProductionItemInfo.ItemUIInfo.ItemInfo.InstantPrice;

                SetValues(currencyName, realPrice, requiredTimeSpan);

                return;
            }

            DateTime readyTime = inProductionItemInfo.InProductionItemInfo.ReadyTime.Value.ToDateTimeFromJavaMilliseconds();
            bool isItemReady = PlayFabCtrl.ServerTime >= readyTime;

            if (!isItemReady)
            {
                TimeSpan currentTimeSpanToProduction = readyTime - PlayFabCtrl.ServerTime;
                int requiredSeconds = inProductionItemInfo.ItemUIInfo.ItemInfo.TimeSeconds;
                int basicPrice = inProductionItemInfo.ItemUIInfo.ItemInfo.InstantPrice;

                currencyName = inProductionItemInfo.ItemUIInfo.ItemInfo.InstantCurrency;

                TimeSpan requiredTimeSpan = new TimeSpan(0, 0, inProductionItemInfo.ItemUIInfo.ItemInfo.TimeSeconds);
                // Remaining time longer than the full duration caps the price at the base price.
                if (currentTimeSpanToProduction > requiredTimeSpan)
                {
                    realPrice = basicPrice;
                    SetValues(currencyName, basicPrice, requiredTimeSpan);
                    return;
                }

                // Otherwise the price scales with the remaining fraction. Seconds are truncated
                // first and the division rounds down: 90.7 s left of 120 s at price 40 gives 90 *
                // 40 / 120 = 30.
                realPrice = (int)currentTimeSpanToProduction.TotalSeconds * basicPrice / requiredSeconds;
                SetValues(currencyName, realPrice, currentTimeSpanToProduction);
            }
            else
            {
                // A ready item closes the window, unless a request is still pending.
                ClosePanel();
            }
        }

        private void SetValues(string currencyName, int price, System.TimeSpan timerTimeSpan)
        {
            // One icon is shown for each of the two known currency codes; any other code hides
            // both.
            moneyIcon.enabled = currencyName == "MO";
            detailsIcon.enabled = currencyName == "GD";

            instantProductionPriceText.text = price.ToString();
            timerValueText.text = Core.Helpers.StringFormatHelper.TimeSpanForGay(timerTimeSpan);
        }
    }
}
