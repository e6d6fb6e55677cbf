/*
 * Warns before a premium unlock. It shows an item's unlock price and offers either an immediate
 * purchase through a caller-supplied callback or a jump to the premium section of the shop; every
 * button ends by destroying the panel.
 */
using Core.Metrica;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class PremiumUnlockWarningPanel : MonoBehaviour
    {
        [Header("UI elements")]
        [SerializeField] protected Text buyButtonPriceLabel;

        private OnTapBuyPressed onBuyPressed;

        public void InitWithItemId(string itemId)
        {
            GameplayItemInfo unlockableItem = UnlockableItemsManager.UnlockableItemInfoWithId(itemId);
            // An unknown item id leaves the price label as it was.
            if (unlockableItem != null)
            {
                buyButtonPriceLabel.text = unlockableItem.unlockPrice.ToString();
            }
        }

        public void ShowWindow(OnTapBuyPressed callback = null)
        {
            this.onBuyPressed = callback;
            gameObject.SetActive(true);
        }

        public void OnPressBuyNowButton()
        {
            if (onBuyPressed != null) onBuyPressed();
            Close();
        }

        public void OnPressShopPremiumButton()
        {
            Metrica.ReportEventShopEnter("PremiumUnlockWarning");
            // The panel is destroyed right after the push; the callback that selects the premium
            // section only touches the new shop panel, not this one.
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
    }
}
