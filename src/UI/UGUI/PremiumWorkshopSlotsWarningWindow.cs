/*
 * Warns that more workshop production slots need premium. ShowWindow stores an optional buy
 * callback, sets the title and activates the window. Each button then runs that callback, opens
 * the shop on its premium section, or just closes, and the window is destroyed every time.
 */
using System;
using Core.Metrica;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class PremiumWorkshopSlotsWarningWindow : MonoBehaviour
    {
        [SerializeField] private Text titleText;
        [SerializeField] private Button buyPremButton;
        private Action onBuyPressed;

        public void ShowWindow(WorkshopWarningOption option, Action callback = null)
        {
            this.onBuyPressed = callback;
            ConfigureWithOption(option);
            gameObject.SetActive(true);
        }

        public void OnPressBuyNowButton()
        {
            if (onBuyPressed != null) onBuyPressed();
            Close();
        }

        public void OnPressShopPremiumButton()
        {
            // Reports the same shop-entry label as the premium unlock warning panel.
            Metrica.ReportEventShopEnter("PremiumUnlockWarning");
            WindowManager.PushPanel(
                PanelType.ShopPanel, true,
                panel =>
                {
                    panel.GetComponent<ShopPanel>().OnClickPremiums();
                });
            Close();
        }

        public void OnPressCloseButton()
        {
            Close();
        }

        private void Close()
        {
            gameObject.SetActive(true);
            Destroy(gameObject);
        }

        private void ConfigureWithOption(WorkshopWarningOption option)
        {
            // The title key is fixed, so every option shows the same title.
            string titleKey = "shop_screen_premium_more_production_slots";

            titleText.text = Localization.Get(titleKey);
        }
    }
}
