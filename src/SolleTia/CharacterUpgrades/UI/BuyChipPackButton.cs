/*
 * Sets up a chip-pack purchase button that shows the pack size and discounted price. On click it
 * buys the chips, or opens the window for buying more currency when the balance is too low.
 */
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.CharacterUpgrades.UI
{
    [System.Serializable]
    public class BuyChipPackButton : MonoBehaviour
    {
        [SerializeField]
        private Text priceText;
        [SerializeField]
        private Text countText;


        public void SetButton(int count, CharacterUpgradeBlock newCharUpgradeBlock)
        {
            var button = GetComponent<Button>();
            // Clearing first keeps repeated SetButton calls from stacking purchase handlers.
            button.onClick.RemoveAllListeners();
            countText.text = count.ToString();
            // For example, 10 chips at a cost of 5 with a 0.2 discount give 10 × 5 × 0.8 = 40.
            var price = count * ChipsUpgradeSystem.ChipCost * (1f - ChipsUpgradeSystem.GetBuyingChipsDiscount(count));
            priceText.text = price.ToString();
            button.onClick.AddListener(() =>
            {
                // The price is fixed when the button is set, but the balance is read at click
                // time.
                if (price > PlayFabUserInfoCtrl.GetCurrency("MO"))
                {
                    newCharUpgradeBlock.ShowBuyBillsWindow();
                }
                else
                {
                    newCharUpgradeBlock.BuyChips(count);
                }
            });
        }
    }

    [System.Serializable]
    public class BuyChipPackButtonWithCount
    {
        public int ChipsCount;
        public BuyChipPackButton PackButton;
    }
}
