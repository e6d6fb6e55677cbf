/*
 * Adds a buy button for the selected item to the grid, with purchases made through
 * PlayFabPurchaseCtrl. Every selection change and every purchase start and finish recomputes the
 * button: the labels show price and count, and the button is hidden while a purchase is pending,
 * when there is no purchase info, or when the currency is not "MO". The waiting flag blocks a
 * second purchase and shows a waiting sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.Events;

namespace UI.UGUI
{
    public class EquipmentSelectorGridPurchased : EquipmentSelectorGrid
    {
        [SerializeField] private GameObject buyBtn;
        [SerializeField] private Text priceLabel;
        [SerializeField] private Text countLabel;
        [SerializeField] private GameObject buyWaitingSprite;
        [SerializeField] private bool showInsufficientFundsWindow;

        /// <summary>
        /// The setter mirrors the flag onto buyWaitingSprite, so the sprite always matches the
        /// flag.
        /// </summary>
        private bool WaitingPurchase
        {
            get
            {
                return waitingPurchase;
            }
            set
            {
                waitingPurchase = value;
                buyWaitingSprite.SetActive(waitingPurchase);
            }
        }

        /// <summary>
        /// The base setter returns early on an unchanged id, but UpdatePurchaseBtn still runs on
        /// every assignment.
        /// </summary>
        public override string SelectedBtn
        {
            get { return base.SelectedBtn; }
            set
            {
                base.SelectedBtn = value;
                UpdatePurchaseBtn();
            }
        }

        private bool waitingPurchase;

        [UsedImplicitly]
        private void Awake()
        {
            // Assigning the flag to itself runs the setter once, so the sprite starts hidden.
            WaitingPurchase = WaitingPurchase;
        }

        public void OnPurchaseSelected()
        {
            if (string.IsNullOrEmpty(SelectedBtn) || WaitingPurchase)
            {
                return;
            }

            PlayFabPurchaseCtrl.PurchaseInfo purchaseInfo = PlayFabPurchaseCtrl.GetPurchaseInfo(SelectedBtn, string.Empty);
            if (purchaseInfo.IsEmpty)
            {
                return;
            }

            WaitingPurchase = true;
            UpdatePurchaseBtn();
            PlayFabPurchaseCtrl.PurchaseItem(purchaseInfo, PurchaseCallBack);
        }

        /// <summary>
        /// Clears the waiting state in all cases. The insufficient-funds window, with an amount of
        /// 0, opens only when enabled and the error code is InsufficientFunds.
        /// </summary>
        private void PurchaseCallBack(bool result, List<ItemInstance> items, PlayFabError error = null)
        {
            WaitingPurchase = false;
            UpdatePurchaseBtn();
            if (showInsufficientFundsWindow && error != null)
            {
                if (error.Error == PlayFabErrorCode.InsufficientFunds)
                {
                    NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money, null, null);
                }
            }
        }

        private void UpdatePurchaseBtn()
        {
            if (string.IsNullOrEmpty(SelectedBtn))
            {
                buyBtn.SetActive(false);
                return;
            }

            PlayFabPurchaseCtrl.PurchaseInfo purchaseInfo = PlayFabPurchaseCtrl.GetPurchaseInfo(SelectedBtn, string.Empty);

            priceLabel.text = purchaseInfo.price.ToString();
            countLabel.text = purchaseInfo.count.ToString();

            // The button is hidden if any condition holds. For example, a non-empty price in "MO"
            // with no pending purchase shows it.
            bool hide = WaitingPurchase;
            hide |= purchaseInfo.IsEmpty;
            hide |= purchaseInfo.virtualCurrency != "MO";

            buyBtn.SetActive(!hide);
        }
    }
}
