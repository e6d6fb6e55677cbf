/*
 * Pairs one workshop slot state with its button, price label and two currency icons, so a slot
 * handler can show the button for its current state and fill in the price. Each UI reference is
 * optional: a missing one is skipped, not touched.
 */
using System;
using Core.Helpers;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    [Serializable]
    public class WorkShopButtonsInfo
    {
        [SerializeField]
        private WorkshopHandlerState handlerState;

        [SerializeField]
        private GameObject button;

        [SerializeField]
        private Text priceText;

        [SerializeField]
        private Image moneyIcon;

        [SerializeField]
        private Image detailsIcon;


        public WorkshopHandlerState HandlerState
        {
            get { return handlerState; }
        }

        public void EnableButton(bool value)
        {
            if (button == null)
            {
                return;
            }
            button.SetActive(value);
        }

        /// <summary>
        /// Hard currency shows moneyIcon and soft currency shows detailsIcon; a currency that is
        /// neither hides both. The price is written as a plain integer.
        /// </summary>
        public void SetPrice(string currency, int price)
        {
            if (moneyIcon != null)
            {
                moneyIcon.enabled = currency.IsHardCurrency();
            }

            if (detailsIcon != null)
            {
                detailsIcon.enabled = currency.IsSoftCurrency();
            }

            if (priceText != null)
            {
                priceText.text = price.ToString();
            }
        }
    }
}
