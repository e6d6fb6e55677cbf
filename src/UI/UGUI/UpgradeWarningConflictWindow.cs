/*
 * Handles an item whose upgrade is still running while a second item is offered for upgrade.
 * SetItemInfo shows both items, records the running upgrade's finish time and marks the window
 * ready; Update then counts that time down and reprices the speed-up every frame. The player can
 * pay from the "MO" balance to finish the running upgrade, or pay to upgrade the new item
 * immediately. A third option spends the "GD" balance on a regular upgrade of the new item,
 * falling back to an insufficient-funds window that can buy the missing part. Server calls show
 * loadingObject until their callback runs.
 */
using System;
using Core.Metrica;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using UnityEngine;
using UnityEngine.UI;
// ReSharper disable All

namespace UI.UGUI
{
    public class UpgradeWarningConflictWindow : MonoBehaviour
    {
        [SerializeField] private Text descriptionText;
        [SerializeField] private GameObject iconHolder;
        [SerializeField] private Text itemName;
        [SerializeField] private Text remainingTimeText;
        [SerializeField] private Text newItemName;
        [SerializeField] private GameObject newIconHolder;
        [SerializeField] private Text speedUpText;
        [SerializeField] private Text immediateIncreaseText;
        [SerializeField] private Text buyByScrapText;
        [SerializeField] private GameObject loadingObject;
        [SerializeField] private GameObject upgradePriceBlock;
        [SerializeField] private GameObject freeUpgradeBlock;

        private string upgradedItemId;
        private string newSelectedItemId;
        private Animator selfAnimator;
        private bool inited;
        private CharacteristicsValue currentCharacteristics;
        private DateTime activateTime;

        /// <summary>
        /// Fetched on first use and cached; OnEnable and ShowWindow both go through it.
        /// </summary>
        private Animator SelfAnimator
        {
            get
            {
                if (selfAnimator != null)
                    return selfAnimator;

                return selfAnimator = GetComponent<Animator>();
            }
        }

        private void OnEnable()
        {
            SelfAnimator.Play("Show", -1, 0.0f);
        }
        
        public void SetItemInfo(string itemId, string newItemId)
        {
            ShowItemIcon(itemId, iconHolder);
            ShowItemIcon(newItemId, newIconHolder);

            // The immediate-upgrade price refers to the new item, while the timer and the speed-up
            // price below refer to the item already upgrading.
            immediateIncreaseText.text = UpgradeItems.GetMoneyForImmediateUpgradeCost(newItemId).ToString();

            upgradedItemId = itemId;
            newSelectedItemId = newItemId;

            currentCharacteristics = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);

            GameplayItemInfo currentItemInfo = UnlockableItemsManager.GetGameplayItemInfo(itemId);
            ShowWindowTitleByItemType(currentItemInfo);

            GameplayItemInfo newItemInfo = UnlockableItemsManager.GetGameplayItemInfo(newItemId);

            if (newItemInfo != null)
                newItemName.text = newItemInfo.GetItemTitle();

            // A missing record is replaced with a fresh CharacteristicsValue, so the check below
            // needs no null test. If the item is not under upgrade, the window is destroyed and
            // inited stays false, so Update never runs its countdown.
            CharacteristicsValue value = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId) ??
                                         new CharacteristicsValue();

            if (!value.IsUnderUpgrade)
            {
                Close();
                return;
            }

            // activateTime and currentCharacteristics both come from the upgradedItemId record;
            // Update uses the first for the timer and CalculatePrice uses the second.
            activateTime = value.TimeToActivate;
            inited = true;

            // The price and free blocks are optional; when either is unassigned, both are left as
            // they are.
            if (upgradePriceBlock != null && freeUpgradeBlock != null)
            {
                bool isFree = UpgradesDescriptionPanel.IsElementUpgradeAreFree(itemId);
                upgradePriceBlock.SetActive(!isFree);
                freeUpgradeBlock.SetActive(isFree);
            }
        }

        public void ShowWindow(OnTapBuyPressed callback = null)
        {
            gameObject.SetActive(true);
            // Playing from time 0 here too covers a window that is already active, where OnEnable
            // does not fire.
            SelfAnimator.Play("Show", -1, 0.0f);
        }

        [UsedImplicitly]
        public void OnPressSpeedUp()
        {
            int moneyCount = PlayFabUserInfoCtrl.GetCurrency("MO");
            // The price is recomputed at tap time, so it follows the remaining time rather than
            // the last displayed value.
            if (moneyCount < CalculatePrice())
            {
                NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money, null,
                    Localization.Get("shop_screen_not_enough_bills"));
                return;
            }

            loadingObject.gameObject.SetActive(true);
            var itemInfo = UnlockableItemsManager.GetGameplayItemInfo(upgradedItemId);
            var selectedItem = new SelectedItemData(upgradedItemId, itemInfo.itemType);
            PlayFabUpgradeCharacteristicsCtrl.FinishUpgradeItemByMoney(selectedItem.ItemId,
                selectedItem.ItemClass,
                (b, s) =>
                {
                    loadingObject.SetActive(false);
                    // On success the window stays open: the element block animation hides the
                    // finished upgrade and the scrap price for the new item is refreshed. On
                    // failure only the loading indicator is cleared.
                    if (b)
                    {
                        SelfAnimator.Play("HideElementBlock", -1, 0.0f);

                        buyByScrapText.text = UpgradeItems.GetDetailsUpgradeCost(newSelectedItemId).ToString();
                        SelectEquipment.instance.UpdateUpgradableState(selectedItem.ItemId);
                        SelectEquipment.instance.UpdateButtonsStateByUpgrades();
                    }
                });
        }

        public void OnPressImmediateUpgrade()
        {
            int moneyCount = PlayFabUserInfoCtrl.GetCurrency("MO");
            if (moneyCount < UpgradeItems.GetMoneyForImmediateUpgradeCost(newSelectedItemId))
            {
                NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money, null,
                    Localization.Get("shop_screen_not_enough_bills"));
                return;
            }

            loadingObject.gameObject.SetActive(true);
            var itemInfo = UnlockableItemsManager.GetGameplayItemInfo(newSelectedItemId);
            var selectedItem = new SelectedItemData(newSelectedItemId, itemInfo.itemType);
            PlayFabUpgradeCharacteristicsCtrl.StartImmediateUpgradeItem(selectedItem.ItemId, selectedItem.ItemClass,
                (b, s) =>
                {
                    loadingObject.SetActive(false);
                    if (b)
                    {
                        // A successful immediate upgrade deactivates the window instead of
                        // destroying it, then refreshes the equipment screen for the new item.
                        gameObject.SetActive(false);
                        SelectEquipment.instance.UpdateUpgradableState(selectedItem.ItemId);
                        SelectEquipment.instance.UpdateButtonsStateByUpgrades();
                    }
                });
        }

        public void OnPressUpgradeByScrap()
        {
            int softCount = PlayFabUserInfoCtrl.GetCurrency("GD");
            if (softCount < UpgradeItems.GetDetailsUpgradeCost(newSelectedItemId))
            {
                // Passes the shortfall: a cost of 500 with 320 on hand gives 180. The exchange
                // button of that window then starts the upgrade with buyMissingParts set to true.
                NotificationViewManager.ShowInsufficientFundsWindow(UpgradeItems.GetDetailsUpgradeCost(newSelectedItemId) - softCount,
                    InsufficientFundsWindowType.Details, () =>
                    {
                        UpgradeCommonPart(true);
                    },
                    Localization.Get("shop_screen_not_enough_bills"));
                return;
            }

            UpgradeCommonPart(false);
        }

        /// <summary>
        /// Shared by the scrap path with or without buying the missing amount; buyMissingParts goes
        /// to StartUpgradeItem unchanged, and success hides the window like the immediate path.
        /// </summary>
        private void UpgradeCommonPart(bool buyMissingParts)
        {
            loadingObject.gameObject.SetActive(true);
            var itemInfo = UnlockableItemsManager.GetGameplayItemInfo(newSelectedItemId);
            var selectedItem = new SelectedItemData(newSelectedItemId, itemInfo.itemType);
            PlayFabUpgradeCharacteristicsCtrl.StartUpgradeItem(selectedItem.ItemId, selectedItem.ItemClass,
                (b, s) =>
                {
                    loadingObject.SetActive(false);
                    if (b)
                    {
                        gameObject.SetActive(false);
                        SelectEquipment.instance.UpdateUpgradableState(selectedItem.ItemId);
                        SelectEquipment.instance.UpdateButtonsStateByUpgrades();
                    }
                }, buyMissingParts);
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

        /// <summary>
        /// Replaces any earlier children of the holder with a new button instance. It then clears
        /// its click and double-click handlers and its selection, and configures it as a preview;
        /// weapon buttons are refreshed as well.
        /// </summary>
        private void ShowItemIcon(string itemId, GameObject elementTransform)
        {
            elementTransform.DestroyAllChilds();
            GameObject itemPrefab = GameButtonPrefabs.UpgradableItemIdToButton(itemId);
            if (itemPrefab == null)
            {
                Debug.LogError("Item prefab is null with id = " + itemId);
            }

            GameObject element = UIHelper.AddChild(elementTransform, itemPrefab);

            UIHandler uiHandler = element.GetComponent<UIHandler>();
            uiHandler.onClick = null;
            uiHandler.onDoubleClick = null;
            uiHandler.Selection = false;
            WeaponUIHandler weaponUiHandler = element.GetComponent<WeaponUIHandler>();
            if (weaponUiHandler != null)
            {
                element.GetComponent<WeaponUIHandler>().Refresh();
            }

            uiHandler.ConfigureForPreview();
        }

        private void ShowWindowTitleByItemType(GameplayItemInfo gameplayItemInfo)
        {
            if (gameplayItemInfo == null)
                return;

            string titleKey = "character_upgrade_buy_prem_upg_item_desc";

            string itemName = gameplayItemInfo.GetItemTitle();

            descriptionText.text = string.Format("{0} {1}", Localization.Get(titleKey), itemName);
            this.itemName.text = itemName;
        }

        private void Update()
        {
            if (false == inited) return;

            // Once the finish time has passed, the timer shows zero and the speed-up price shows 0
            // instead of calling CalculatePrice.
            bool isLater = DateTime.UtcNow > activateTime;
            if (isLater)
            {
                remainingTimeText.text = "0:00:00";
                speedUpText.text = "0";
            }
            else
            {
                TimeSpan span = activateTime - DateTime.UtcNow;

                // The hh part of the format holds only the hours below a full day, so whole days
                // come from the GetDaysFromTimeSpan prefix.
                remainingTimeText.text = PlayFabUtilities.GetDaysFromTimeSpan(span) + span.ToString(@"hh\:mm\:ss");

                if (currentCharacteristics != null)
                {
                    speedUpText.text = CalculatePrice().ToString();
                }
            }
        }

        /// <summary>
        /// Charges the share of the full money price that matches the remaining share of the
        /// level's upgrade duration, plus one, capped at the full price. With 1800 seconds left, a
        /// full price of 60 and a duration value of 3600: 1800 * 60 / 3600 + 1 = 31.
        /// </summary>
        private int CalculatePrice()
        {
            TimeSpan span = currentCharacteristics.TimeToActivate - DateTime.UtcNow;
            int fullPrice = UpgradeItems.GetMoneyUpgradeCost(upgradedItemId);
            var l = UpgradeItems.GetUpgradeDurationForCurrentLevel(upgradedItemId);
            int finalPrice = (int)span.TotalSeconds * fullPrice / l + 1;
            if (finalPrice > fullPrice)
            {
                finalPrice = fullPrice;
            }

            return finalPrice;
        }
    }
}
