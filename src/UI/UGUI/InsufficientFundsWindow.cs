/*
 * Shows a not-enough-funds popup in one of two modes and sends the player either to the shop or to
 * a direct exchange. ShowWindow stores the exchange callback and the mode. SetWindowType then
 * picks the icon and the localized text, and in Details mode the hard price derived from the
 * missing soft amount. The buy-money button opens the shop panel on the tab that matches the saved
 * mode. The exchange button checks the "MO" balance against that price before running the stored
 * callback, and every close path destroys the GameObject.
 */
using System;
using Core.ClientMigration.Math;
using Core.Metrica;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class InsufficientFundsWindow : MonoBehaviour
    {
        private const string DESCRIPTION_MONEY = "shop_screen_not_enough_bills";
        private const string DESCRIPTION_CHEST_DETAILS = "playfab_purchase_chest_not_enough_money";

        public GameObject detailsImage;
        public GameObject moneyImage;
        public Button buySoftButton;
        public GameObject buySoftDescription;
        public Text hardCountText;
        public Text description;

        private int necessaryHardCount;

        private InsufficientFundsWindowType savedType;
        private Action clickTransferButtonAction;

        public void ShowWindow(InsufficientFundsWindowType type, int necessarySoftCount, Action onClickTransferButton, string text = null)
        {
            clickTransferButtonAction = onClickTransferButton;
            gameObject.SetActive(true);
            SetWindowType(type, necessarySoftCount);

            savedType = type;
            // Applied after SetWindowType so that a caller-supplied text replaces the localized
            // default written there; null keeps the default.
            if (text != null) description.text = text;
        }

        public void OnTapBuyMoneyButton()
        {
            Metrica.ReportEventShopEnter("InsufficientFundsBuyMoney");
            gameObject.SetActive(false);
            // The tab is chosen inside the callback, once the shop panel exists; this window is
            // hidden at once but destroyed only when that callback runs.
            WindowManager.PushPanel(PanelType.ShopPanel, true,
                newPanel =>
                {
                    if (savedType == InsufficientFundsWindowType.Money)
                        newPanel.GetComponent<ShopPanel>().OnMenuClickByName("Money");
                    if (savedType == InsufficientFundsWindowType.Details)
                        newPanel.GetComponent<ShopPanel>().OnMenuClickByName("Details");
                    OnCloseWindowImpl();
                });
        }

        public void OnTapShowAdsButton()
        {
            gameObject.SetActive(false);
            OnCloseWindowImpl();
        }

        public void OnCloseWindow()
        {
            gameObject.SetActive(false);
            OnCloseWindowImpl();
        }

        public void OnClickBuySoftByHard()
        {
            // necessaryHardCount is recomputed only in Details mode, the only mode that shows this
            // button. When the balance is short, a Money-mode window opens with a zero soft count,
            // so its own exchange button stays hidden, and this window stays open.
            if (necessaryHardCount > PlayFabUserInfoCtrl.GetCurrency("MO"))
            {
                NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money, null);
                return;
            }

            if(clickTransferButtonAction != null) clickTransferButtonAction();
            OnCloseWindow();
        }

        private void OnCloseWindowImpl()
        {
            Destroy(gameObject);
        }

        private void SetWindowType(InsufficientFundsWindowType type, int necessarySoftCount)
        {
            detailsImage.SetActive(type == InsufficientFundsWindowType.Details);
            moneyImage.SetActive(type == InsufficientFundsWindowType.Money);

            description.text = Localization.Get(type == InsufficientFundsWindowType.Details
                    ? DESCRIPTION_CHEST_DETAILS
                    : DESCRIPTION_MONEY);

            buySoftButton.gameObject.SetActive(type == InsufficientFundsWindowType.Details);
            buySoftDescription.gameObject.SetActive(type == InsufficientFundsWindowType.Details);

            if (type == InsufficientFundsWindowType.Details)
            {
                necessaryHardCount = SkipsEntitiesMathHelper.CalculateHardPriceOfSoft(necessarySoftCount);
                hardCountText.text = necessaryHardCount.ToString();
            }

            // A zero shortfall hides the exchange controls even in Details mode, overriding the
            // lines above; Details with 0 still shows the details icon and text but no buy button.
            if (necessarySoftCount == 0)
            {
                buySoftButton.gameObject.SetActive(false);
                buySoftDescription.gameObject.SetActive(false);
            }
        }
    }
}
