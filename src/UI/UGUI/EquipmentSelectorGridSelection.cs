/*
 * Chooses which action buttons an equipment grid shows for its selected button. SetSelection
 * stores the button, marks its UIHandler as selected, then RefreshPricesAndButtons picks a path by
 * the button's item id: unlockable items go through ConfigureUIForUnlockableItem by their
 * front-end state, purchasable items the player lacks get the buy button with its price, and any
 * other item gets accept and upgrade. Every path ends in ShowActions, which sets all the action
 * objects at once, so nothing shown for an earlier item stays visible. UpdateCurrentItemState
 * reruns the same choice for the stored selection, while UpdateUpgradeNowPrice sets the
 * upgrade-now price apart from that choice.
 */
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// The action area of an equipment grid for its selected button: it marks the selection and
    /// shows the buttons that fit the item's state (unlock, pay for unlock, buy, accept and
    /// upgrade) with their prices, or the waiting mark while a request runs.
    /// </summary>
    public class EquipmentSelectorGridSelection : MonoBehaviour
    {
        [SerializeField]
        private GameObject acceptButton;

        [SerializeField]
        private GameObject upgradeButton;

        [SerializeField]
        private GameObject startUnlockButton;

        [SerializeField]
        private GameObject buyUnlockButton;

        [SerializeField]
        private Text unlockPriceLabel;

        [SerializeField]
        private GameObject buyItemButton;

        [SerializeField]
        private Text buyItemPriceLabel;

        [SerializeField]
        private GameObject waitingObject;

        [SerializeField]
        private Text upgradeNowPriceLabel;

        [SerializeField]
        private Button upgradeNowButton;

        /// <summary>
        /// The button last passed to SetSelection, or null; UpdateCurrentItemState refreshes from
        /// it.
        /// </summary>
        private GameObject selectedButton;

        /// <summary>
        /// Null clears the selection and hides every action.
        /// </summary>
        public void SetSelection(GameObject btn)
        {
            selectedButton = btn;
            if (btn != null)
            {
                var uiHandler = btn.GetComponent<UIHandler>();
                if (uiHandler != null)
                {
                    uiHandler.Selection = true;
                }
            }
            RefreshPricesAndButtons(btn);
        }

        public void UpdateCurrentItemState()
        {
            RefreshPricesAndButtons(selectedButton);
        }

        public void RefreshPricesAndButtons(GameObject btn)
        {
            string itemId = EquipmentSelector.GetButtonId(btn);
            // A null button also gives no id here, so clearing the selection hides the waiting
            // mark as well.
            if (string.IsNullOrEmpty(itemId))
            {
                ShowActions(false, false, false, false, false);
                return;
            }

            // Unlockable is checked before purchasable, so an item that is both follows the unlock
            // states; its buy case is handled there by RefreshBuyButton.
            if (UnlockableItemsManager.IsUnlockableItemWithId(itemId))
            {
                ConfigureUIForUnlockableItem(itemId, false);
                return;
            }

            var purchasable = PurchasableItemsManager.GetPurchasableItemInfo(itemId);
            // An item that is purchasable but already owned falls through to accept and upgrade.
            if (purchasable != null && !UnlockableItemsManager.PlayerHasItem(itemId))
            {
                buyItemPriceLabel.text = purchasable.GetPriceLocalizedString();
                ShowActions(false, false, false, true, false);
                return;
            }

            ShowActions(true, false, false, false, false);
        }

        /// <summary>
        /// While waiting for a request only the waiting mark shows. A locked item offers both
        /// unlock ways, an unlocking one only paying, and an unlocked one accept and upgrade; an
        /// item locked by level offers nothing.
        /// </summary>
        public void ConfigureUIForUnlockableItem(string itemId, bool waitingForRequest)
        {
            if (waitingForRequest)
            {
                ShowActions(false, false, false, false, true);
                return;
            }

            // The unlock price is written before the state is known, so the label is filled even
            // in states where the unlock buttons end up hidden.
            unlockPriceLabel.text = UnlockableItemsManager.UnlockPriceForUnlockableItemWithId(itemId).ToString();
            switch (UnlockableItemsManager.FrontendStateForUnlockableItemWithId(itemId))
            {
                case UnlockableItemFrontendState.ItemLocked:
                    ShowActions(false, true, true, false, false);
                    break;
                case UnlockableItemFrontendState.ItemUnlocking:
                    ShowActions(false, false, true, false, false);
                    break;
                case UnlockableItemFrontendState.ItemUnlocked:
                    ShowActions(true, false, false, false, false);
                    break;
                case UnlockableItemFrontendState.ItemAvailableToBuy:
                    RefreshBuyButton(itemId);
                    break;
                // Any state not listed above hides every action.
                default:
                    ShowActions(false, false, false, false, false);
                    break;
            }
        }

        public void UpdateUpgradeNowPrice(string newValue, bool available)
        {
            upgradeNowPriceLabel.text = newValue;
            // The price text changes even when the button is made non-interactable.
            upgradeNowButton.interactable = available;
        }

        private void RefreshBuyButton(string itemId)
        {
            var purchasable = PurchasableItemsManager.GetPurchasableItemInfo(itemId);
            // Without purchasable info the buy button is hidden and its label keeps whatever price
            // it showed before.
            bool canBuy = purchasable != null;
            if (canBuy)
            {
                buyItemPriceLabel.text = purchasable.GetPriceLocalizedString();
            }
            ShowActions(false, false, false, canBuy, false);
        }

        private void ShowActions(bool accept, bool startUnlock, bool buyUnlock, bool buyItem, bool waiting)
        {
            acceptButton.SetActive(accept);
            // Accept and upgrade share one flag, so they always appear and disappear together.
            upgradeButton.SetActive(accept);
            startUnlockButton.SetActive(startUnlock);
            buyUnlockButton.SetActive(buyUnlock);
            buyItemButton.SetActive(buyItem);
            waitingObject.SetActive(waiting);
        }
    }
}
