/*
 * Drives the upgrade panel for one selected item. It shows the item's name, description and either
 * a level list or a weapon stat line, plus the countdown of a running upgrade and the price to
 * finish it early, and it sends upgrade requests to PlayFabUpgradeCharacteristicsCtrl. SetItemInfo
 * selects an item and calls ShowInfoByLevel, which reads the item's characteristic and sets which
 * buttons, timers and level rows are visible. While an upgrade runs, Update recomputes the
 * early-finish price and the row fill every frame. Each request sets playfabRequestInProgress,
 * hides the buttons and shows a progress object, and its callback clears the flag and redraws.
 * When the server reports a finished upgrade, OnItemUpgraded either animates the list to the new
 * level or redraws at once, raising skill or weapon tutorial steps along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Upgrades;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using SolleTia.CharacterUpgrades.UI;
using UI.UGUI.Recommendations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Serves two kinds of recommendation details through the same ShowRecommendation path; the
    /// level rows are built once in Awake and reused for every item shown.
    /// </summary>
    public class UpgradesDescriptionPanel : MonoBehaviour, IRecommendationPanel<UpgradeItemSpeedUpRecommendationDetails>, IRecommendationPanel<UpgradeItemRecommendationDetails>
    {
        /// <summary>
        /// Suffix joined to the class name "abilities" to form that class's free-skip key.
        /// </summary>
        private const string FreeSkipPrefix = "_free_skip";
        /// <summary>
        /// Single free-skip key shared by every item class other than "abilities".
        /// </summary>
        private const string EtcElementsFreeSkipPrefix = "etc_free_skip";
        private const int SCROLL_POSITION_DELTA = 10;
        /// <summary>
        /// Free-skip keys already spent in this session; static, so shared by every panel instance,
        /// and emptied only on logout.
        /// </summary>
        private static List<string> notFreeUpgradeElements = new List<string>();

        [SerializeField] private AdsButton adsButton;
        [SerializeField] private GameObject upgradeItemElementPrefab = null;
        [SerializeField] private GameObject upgradeItemsContainer = null;
        [SerializeField] private ScrollRect upgradeItemsScrollRect = null;
        [SerializeField] private GameObject iconHolder;
        [SerializeField] private Text itemName;
        [SerializeField] private Text itemDescription;
        [SerializeField] private Text timerText;
        [SerializeField] private Image timerImage;
        [SerializeField] private Text currencyUpgradeAmount;
        [SerializeField] private Text currencyUpgradeNowAmount;
        [SerializeField] private GameObject upgradeButton;
        [SerializeField] private GameObject upgradeNowPanel;
        [SerializeField] private GameObject upgradeNowBlock;
        [SerializeField] private GameObject freeUpgradeNowBlock;
        [SerializeField] private GameObject progressionObject;
        [SerializeField] private VerticalLayoutGroup verticalLayoutGroup = null;
        [SerializeField] private Text timeForUpgrade;
        [SerializeField] private Text timeBeforeUpgrade;
        [SerializeField] private AudioClip itemUpgradedAudio;

        [SerializeField]
        private GameObject commonUpgradesPanel = null;

        [SerializeField]
        private GameObject weaponsUpgradesPanel = null;

        [SerializeField]
        private UpgradeStatsLineController weaponsStatsLineController = null;

        /// <summary>
        /// Heights applied to mainWindowTransform when the common level list or the weapon stat
        /// panel is shown.
        /// </summary>
        [SerializeField]
        private float commonWindowHeight = 0f;

        [SerializeField]
        private float weaponsWindowHeight = 0f;

        /// <summary>
        /// Starting factor for the scroll lerp in ScrollToItem; the factor grows by 10% each frame
        /// of that scroll.
        /// </summary>
        [SerializeField]
        private float scrollSpeedMultiplier = 1f;

        [SerializeField]
        private RectTransform mainWindowTransform = null;

        public event Action OnRecommendationPanelClosed;

        /// <summary>
        /// Level rows keyed by level number; CreateDescriptions fills keys 2 through 15, so key =
        /// list index + 2.
        /// </summary>
        private Dictionary<int, UpgradeItemLevelElement> upgradeItemLevelElements =
            new Dictionary<int, UpgradeItemLevelElement>(16);

        /// <summary>
        /// Characteristic of the selected item as last read by ShowInfoByLevel; Update does nothing
        /// while it is null.
        /// </summary>
        private CharacteristicsValue currentItemCharacteristic;
        private SelectedItemData selectedItem;
        /// <summary>
        /// Set before each server request and while an ad plays; Show will not change visibility
        /// while it is true.
        /// </summary>
        private bool playfabRequestInProgress;

        public bool PlayfabRequestInProgress
        {
            get { return playfabRequestInProgress; }
        }

        /// <summary>
        /// Early-finish price recomputed every frame by Update while an upgrade runs; UserHasMoney
        /// compares against it, and it stays 0 until Update first computes it.
        /// </summary>
        private int savedRealMoneyCost = 0;
        private float targetScrollPosition;
        private float currentScrollPosition;
        /// <summary>
        /// needUpdate asks ShowInfoByLevel to rebuild the descriptions once after a new item is
        /// set; updated is cleared by Update during a running upgrade, so the next ShowInfoByLevel
        /// rebuilds them as well.
        /// </summary>
        private bool needUpdate;
        private bool updated;
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Id passed to SetItemInfo; tutorial lookups read this, while requests read selectedItem.
        /// </summary>
        private string selectedItemId;

        /// <summary>
        /// When shown, only one of the two blocks is active: the free block if the item class still
        /// has its free skip, otherwise the paid block.
        /// </summary>
        private void SetUpgradeNowPanelState(bool state)
        {
            if (upgradeNowPanel != null)
                upgradeNowPanel.gameObject.SetActive(state);
            if (state)
            {
                bool needFreeItemCollor = IsItFreeUpgradeElement(GetClassNameIdentificator(selectedItem.ItemClass));
                upgradeNowBlock.SetActive(!needFreeItemCollor);
                freeUpgradeNowBlock.SetActive(needFreeItemCollor);
            }
        }

        /// <summary>
        /// Hiding finishes the skill or weapon tutorial for the selected item before the
        /// in-progress check, so that happens even when the rest of the method is skipped.
        /// </summary>
        public void Show(bool value)
        {
            if (!value)
            {
                var gameplayItemInfo = UnlockableItemsManager.GetGameplayItemInfo(selectedItemId);

                if (gameplayItemInfo != null)
                {
                    if (gameplayItemInfo.itemType == GameplayItemType.AbilityType)
                    {
                        Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.FinishTutorial(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeSkillTutorial);
                    }
                    else
                    {
                        Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.FinishTutorial(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeWeaponTutorial);
                    }
                }
            }

            // While a request runs, visibility stays as it is and OnRecommendationPanelClosed is
            // not raised.
            if (playfabRequestInProgress)
            {
                return;
            }

            // Hiding works through alpha and raycast blocking, so the GameObject stays active and
            // its Update keeps running while hidden.
            canvasGroup.alpha = value ? 1 : 0;
            canvasGroup.blocksRaycasts = value;

            // On show, the tutorial step depends on item type and on whether the upgrade-now panel
            // is active, which ShowInfoByLevel sets while an upgrade is running.
            if (value)
            {
                var gameplayItemInfo = UnlockableItemsManager.GetGameplayItemInfo(selectedItemId);

                if (gameplayItemInfo.itemType == GameplayItemType.AbilityType)
                {
                    if (upgradeNowPanel != null && upgradeNowPanel.gameObject.activeSelf)
                    {
                        Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeSkillTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.FreeSpeedUpAbilities);
                    }
                    else
                    {
                        Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeSkillTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.AcceptAbilitiesUpgrade);
                    }
                }
                else
                {
                    if (upgradeNowPanel != null && upgradeNowPanel.gameObject.activeSelf)
                    {
                        Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeWeaponTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.FreeSpeedUpWeapon);
                    }
                    else
                    {
                        Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeWeaponTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.AcceptWeaponUpgrade);
                    }
                }
            }


            if (!value && OnRecommendationPanelClosed != null)
            {
                OnRecommendationPanelClosed.Invoke();
            }
        }

        /// <summary>
        /// Needs enough currency "GD" for the detail cost; if the user is short, the
        /// insufficient-funds window gets the shortfall from GetUserDetailsMistmatch and its
        /// confirm action starts the upgrade with buyMissingParts set.
        /// </summary>
        public void OnUpgradeButton()
        {
            if (!IsValidSelectedItem())
                return;

            if (!UserHasDetails())
            {
                NotificationViewManager.ShowInsufficientFundsWindow(GetUserDetailsMistmatch(), InsufficientFundsWindowType.Details,
                () => { UpgradeCommonPart(true); }, Localization.Get("shop_screen_not_enough_bills", true));
                return;
            }

            UpgradeCommonPart(false);
        }

        /// <summary>
        /// Starts the timed upgrade; the buttons stay hidden and the progress object shown until
        /// UpgradeItemCallback runs.
        /// </summary>
        private void UpgradeCommonPart(bool buyMissingParts)
        {
            playfabRequestInProgress = true;
            upgradeButton.SetActive(false);
            SetUpgradeNowPanelState(false);
            progressionObject.SetActive(true);

            PlayFabUpgradeCharacteristicsCtrl.StartUpgradeItem(
                selectedItem.ItemId,
                selectedItem.ItemClass,
                UpgradeItemCallback,
                buyMissingParts);
        }

        /// <summary>
        /// Maps an item class to its free-skip key, e.g. "abilities" gives "abilities_free_skip"
        /// and any other class gives "etc_free_skip", so all non-ability classes share one free
        /// skip.
        /// </summary>
        private static string GetClassNameIdentificator(string elementClass)
        {
            switch (elementClass)
            {
                case "abilities": return elementClass + FreeSkipPrefix;
                default: return EtcElementsFreeSkipPrefix;
            }
        }

        /// <summary>
        /// Static check for callers outside the panel: builds the item's class from
        /// UnlockableItemsManager and tests its free-skip key; an id it does not know counts as not
        /// free.
        /// </summary>
        public static bool IsElementUpgradeAreFree(string className)
        {
            var gameplayItemInfo = UnlockableItemsManager.GetGameplayItemInfo(className);
            if (gameplayItemInfo == null)
            {
                return false;
            }
            var selectedItem = new SelectedItemData(className, gameplayItemInfo.itemType);
            string classId = GetClassNameIdentificator(selectedItem.ItemClass);
            bool needFreeItemCollor = IsItFreeUpgradeElement(classId);
            return needFreeItemCollor;
        }

        /// <summary>
        /// A key is free unless it was spent this session or appears in the JSON object stored
        /// under the read-only user data entry "ConditionsKingdom"; with no such entry, every key
        /// counts as free.
        /// </summary>
        private static bool IsItFreeUpgradeElement(string classId)
        {
            if (notFreeUpgradeElements.Contains(classId))
            {
                return false;
            }
            var userData = PlayFabUserInfoCtrl.userReadOnlyData;
            if (userData.ContainsKey("ConditionsKingdom"))
            {
                // Only the presence of the key is tested, not its value.
                var items = PlayFab.Json.JsonWrapper.DeserializeObject<PlayFab.Json.JsonObject>(userData["ConditionsKingdom"].Value);
                return (!items.ContainsKey(classId));
            }
            return true;
        }

        /// <summary>
        /// Finishes the running upgrade at once; the money check is skipped while the free skip is
        /// still available, otherwise currency "MO" must cover savedRealMoneyCost.
        /// </summary>
        public void OnUpgradeNowButton()
        {
            if (!IsValidSelectedItem())
                return;

            var classID = GetClassNameIdentificator(selectedItem.ItemClass);
            bool itemWillBeFree = IsItFreeUpgradeElement(classID);
            if (!itemWillBeFree && !UserHasMoney())
            {
                NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money, null, Localization.Get("shop_screen_not_enough_bills", true));
                return;
            }

            playfabRequestInProgress = true;
            upgradeButton.SetActive(false);
            SetUpgradeNowPanelState(false);
            progressionObject.SetActive(true);

            PlayFabUpgradeCharacteristicsCtrl.FinishUpgradeItemByMoney(
                selectedItem.ItemId,
                selectedItem.ItemClass,
            UpgradeNowItemCallback);
        }

        /// <summary>
        /// Entry for callers outside the panel: selects the item by id without changing
        /// selectedItemId or the displayed info, checks money against the last price computed by
        /// Update, and sends the finish request with UpgradeNowOuterCallback.
        /// </summary>
        public void UpgradeNow(string itemId)
        {
            if (string.IsNullOrEmpty(itemId))
            {
                return;
            }
            var gameplayItemInfo = UnlockableItemsManager.GetGameplayItemInfo(itemId);
            if (gameplayItemInfo == null)
            {

                Core.Debug.LogErrorUI("Нет информации об айтеме в UnlockableItemsManager!");
                return;
            }
            selectedItem = new SelectedItemData(itemId, gameplayItemInfo.itemType);


            if (!UserHasMoney())
            {
                NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money, null, Localization.Get("shop_screen_not_enough_bills", true));
                return;
            }

            playfabRequestInProgress = true;
            upgradeButton.SetActive(false);
            SetUpgradeNowPanelState(false);
            progressionObject.SetActive(true);

            PlayFabUpgradeCharacteristicsCtrl.FinishUpgradeItemByMoney(
                selectedItem.ItemId,
                selectedItem.ItemClass,
                UpgradeNowOuterCallback);
        }

        /// <summary>
        /// Runs after StartUpgradeItem; on failure it still shows the error and then redraws from
        /// the stored characteristic.
        /// </summary>
        private void UpgradeItemCallback(bool result, string message)
        {
            if (!result)
            {
                NotificationViewManager.ShowErrorWindow(message, null);
            }

            playfabRequestInProgress = false;
            upgradeButton.SetActive(false);
            // The upgrade-now panel is shown first so the activeSelf test below can choose the
            // speed-up tutorial step.
            SetUpgradeNowPanelState(true);

            if (upgradeNowPanel != null && upgradeNowPanel.gameObject.activeSelf)
            {
                var gameplayItemInfo = UnlockableItemsManager.GetGameplayItemInfo(selectedItemId);

                if (gameplayItemInfo.itemType == GameplayItemType.AbilityType)
                {
                    Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeSkillTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.FreeSpeedUpAbilities);
                }
                else
                {
                    Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeWeaponTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.FreeSpeedUpWeapon);
                }
            }

            // Redraws without scrolling, highlights the next level row, then refreshes the
            // selector buttons and icon.
            ShowInfoByLevel(selectedItem.ItemId, false);
            CheckIfNeedSelectCurrentUpgradableItem();
            UpdateUpgradableItemState(selectedItem.ItemId);
        }

        /// <summary>
        /// While an upgrade runs below max level, highlights the row one past the row ConfigureItem
        /// marks current, e.g. level 3 gives key 6, where key 5 is the current row.
        /// </summary>
        private void CheckIfNeedSelectCurrentUpgradableItem()
        {
            if (currentItemCharacteristic.IsUnderUpgradeButNotUpgradedYet && !currentItemCharacteristic.IsMaxLevelItem)
            {
                var currentLevel = currentItemCharacteristic.GetCurrentLevel() + 3;

                if (upgradeItemLevelElements.ContainsKey(currentLevel))
                {
                    upgradeItemLevelElements[currentLevel].SetUpgradableNowDescriptionColor();
                }
            }
        }

        /// <summary>
        /// On success the class's free-skip key is recorded as spent and user info is reloaded, so
        /// IsItFreeUpgradeElement returns false for that class afterwards.
        /// </summary>
        private void UpgradeNowItemCallback(bool result, string message)
        {
            if (!result)
            {
                NotificationViewManager.ShowErrorWindow(message, null);
            }

            if (result)
            {
                var classID = GetClassNameIdentificator(selectedItem.ItemClass);
                if (!notFreeUpgradeElements.Contains(classID))
                {
                    notFreeUpgradeElements.Add(classID);
                    PlayFabUserInfoCtrl.UpdateUserInfo(null, false, true);

                }
                var gameplayItemInfo = UnlockableItemsManager.GetGameplayItemInfo(selectedItemId);

                if (gameplayItemInfo.itemType == GameplayItemType.AbilityType)
                {
                    Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeSkillTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.PressBackAbilities);
                }
                else
                {
                    Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeWeaponTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.PressBackOnWeapons);
                }
            }

            // The upgrade-now panel is hidden in both outcomes; ShowInfoByLevel, when it runs,
            // decides whether it comes back.
            playfabRequestInProgress = false;
            SetUpgradeNowPanelState(false);

            // When the request succeeds and the panel is fully visible the refresh is left to
            // OnItemUpgraded and its scroll animation; otherwise the info is redrawn here.
            bool needScroll = result && canvasGroup.alpha >= 1f;
            if (!needScroll)
                ShowInfoByLevel(selectedItem.ItemId, false);
            UpdateUpgradableItemState(selectedItem.ItemId);
        }

        /// <summary>
        /// Callback for UpgradeNow: only a failed request redraws the info here; the item state is
        /// refreshed either way.
        /// </summary>
        private void UpgradeNowOuterCallback(bool result, string message)
        {
            if (!result)
            {
                NotificationViewManager.ShowErrorWindow(message, null);
            }
            playfabRequestInProgress = false;
            SetUpgradeNowPanelState(false);
            if (!result)
                ShowInfoByLevel(selectedItem.ItemId, false);
            UpdateUpgradableItemState(selectedItem.ItemId);
        }

        /// <summary>
        /// Plays the finish animation on the row keyed current level + 2; a missing characteristic
        /// or row does nothing.
        /// </summary>
        private void PlayFinishAnimation(string itemId)
        {
            var characteristicValue = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            if (characteristicValue == null)
            {
                return;
            }

            var upgradeCurrentItemLevel = characteristicValue.GetCurrentLevel() + 2;
            var levelElement = GetLevelElement(upgradeCurrentItemLevel);
            if (levelElement != null)
            {
                levelElement.PlayFinishUpgradeAnimation();
            }
        }

        /// <summary>
        /// Uses the same row lookup as PlayFinishAnimation and keeps that row locked while
        /// ScrollToItem runs, before its animation plays.
        /// </summary>
        private void KeepLockedState(string itemId)
        {
            var characteristicValue = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            if (characteristicValue == null)
            {
                return;
            }

            var upgradeCurrentItemLevel = characteristicValue.GetCurrentLevel() + 2;
            var levelElement = GetLevelElement(upgradeCurrentItemLevel);
            if (levelElement != null)
            {
                levelElement.KeepLockedState();
            }
        }

        /// <summary>
        /// Returns null for levels outside the built keys 2–15.
        /// </summary>
        private UpgradeItemLevelElement GetLevelElement(int level)
        {
            return upgradeItemLevelElements.ContainsKey(level) ? upgradeItemLevelElements[level] : null;
        }

        /// <summary>
        /// Must run before Show(true), tutorial lookups and requests, since it sets selectedItemId
        /// and selectedItem; it rebuilds the icon, sets the texts and forces a description rebuild
        /// with a jump scroll to the current level.
        /// </summary>
        public void SetItemInfo(string itemId)
        {
            var gameplayItemInfo = UnlockableItemsManager.GetGameplayItemInfo(itemId);
            if (gameplayItemInfo == null)
            {
                Core.Debug.LogErrorUI("Нет информации об айтеме в UnlockableItemsManager!");
                return;
            }

            selectedItemId = itemId;
            selectedItem = new SelectedItemData(itemId, gameplayItemInfo.itemType);
            adsButton.ConfigureUpgradeSpeedUpAds(itemId);

            UIExtensions.DestroyAllChilds(iconHolder);
            UIFactory.CreateUnlockableItem(itemId, iconHolder);
            itemName.text = gameplayItemInfo.GetItemTitle();
            itemDescription.text = UIHelper.GetInventoryItemDescription(gameplayItemInfo.GetItemDescriptionKey(), itemId);
            needUpdate = true;
            ShowInfoByLevel(itemId, true);
        }

        /// <summary>
        /// Per-frame refresh of timer visibility and, during a running upgrade, countdown text,
        /// early-finish price and row fill; skipped when no characteristic is loaded or its
        /// activation time is the default DateTime.
        /// </summary>
        private void Update()
        {
            if (currentItemCharacteristic == null)
            {
                return;
            }

            if (currentItemCharacteristic.TimeToActivate.Equals(default(DateTime)))
            {
                return;
            }

            timerText.enabled = !currentItemCharacteristic.IsMaxLevelItem;
            timerImage.enabled = timerText.enabled;
            if (timerText.enabled)
            {
                timeBeforeUpgrade.enabled = currentItemCharacteristic.IsUnderUpgradeButNotUpgradedYet;
                timeForUpgrade.enabled = !timeBeforeUpgrade.enabled;
            }

            if (currentItemCharacteristic.IsUnderUpgradeButNotUpgradedYet)
            {
                var remainingTime = currentItemCharacteristic.TimeToActivate - PlayFabCtrl.ServerTime;
                timerText.text = Core.Helpers.StringFormatHelper.TimeSpanForGay(remainingTime, false, 2u);
                int moneyCost = UpgradeItems.GetMoneyUpgradeCost(selectedItem.ItemId);
                int upgradeDurationForCurrentLevel = UpgradeItems.GetUpgradeDurationForCurrentLevel(selectedItem.ItemId);

                // Price is proportional to remaining time, plus one, in integer math: 600 s left
                // of a 3600 s level at cost 30 gives 600 * 30 / 3600 = 5, plus 1 = 6.
                savedRealMoneyCost = ((int)remainingTime.TotalSeconds * moneyCost / upgradeDurationForCurrentLevel) + 1;

                // Reached only once remaining time is negative by at least duration / cost
                // seconds; the buttons then give way to the progress object.
                if (savedRealMoneyCost <= 0)
                {
                    upgradeButton.SetActive(false);
                    SetUpgradeNowPanelState(false);
                    progressionObject.SetActive(true);
                }

                // The displayed price is capped at the full cost, while savedRealMoneyCost keeps
                // the uncapped value for the fill and the money check.
                int roundMoneyCost = savedRealMoneyCost;
                if (roundMoneyCost > moneyCost)
                {
                    roundMoneyCost = moneyCost;
                }

                currencyUpgradeNowAmount.text = roundMoneyCost.ToString();

                // Fill is the share already paid off, clamped to 0–1; with a price of 6 out of 30
                // it is 1 - 0.2 = 0.8.
                var fillValue = Mathf.Clamp01(1f - ((float)savedRealMoneyCost / (float)moneyCost));
                SetFillValueToUpgradeLevelElement(fillValue, currentItemCharacteristic.GetCurrentLevel() + 2);

                SelectEquipment.instance.UpdateCurrentUpgradeNowPrice(roundMoneyCost.ToString(), savedRealMoneyCost >= 1);
                // Makes ShowInfoByLevel rebuild the descriptions on its next call.
                updated = false;
            }
        }

        /// <summary>
        /// Reloads the characteristic and sets timers and buttons from it; descriptions are rebuilt
        /// only when needUpdate is set or updated was cleared.
        /// </summary>
        private void ShowInfoByLevel(string itemId, bool needScroll)
        {
            currentItemCharacteristic = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            timerText.enabled = !currentItemCharacteristic.IsMaxLevelItem;
            timerImage.enabled = timerText.enabled;

            if (timerText.enabled)
            {
                timeBeforeUpgrade.enabled = currentItemCharacteristic.IsUnderUpgradeButNotUpgradedYet;
                timeForUpgrade.enabled = !timeBeforeUpgrade.enabled;
                timerText.text = GetTimerValue(currentItemCharacteristic, itemId);
            }
            else
            {
                timeBeforeUpgrade.enabled = false;
                timeForUpgrade.enabled = false;
            }

            // True when no upgrade is running or the last one has completed; then the upgrade
            // button shows below max level and the upgrade-now panel hides, otherwise the reverse.
            bool needHideUpgradeButton = currentItemCharacteristic.IsNotUnderUpgrade || currentItemCharacteristic.IsUnderUpgradeAndUpgraded;
            upgradeButton.SetActive(needHideUpgradeButton && (!currentItemCharacteristic.IsMaxLevelItem));
            SetUpgradeNowPanelState(!needHideUpgradeButton);
            progressionObject.SetActive(false);

            if (needUpdate || !updated)
            {
                ShowDescriptions(currentItemCharacteristic, itemId, needScroll);
                updated = true;
                needUpdate = false;
            }

            // At max level only a still-running upgrade keeps the upgrade-now panel, and the
            // detail cost text is left unchanged.
            if (currentItemCharacteristic.IsMaxLevelItem)
            {
                upgradeButton.SetActive(false);
                SetUpgradeNowPanelState(currentItemCharacteristic.IsUnderUpgradeButNotUpgradedYet);
                return;
            }
            currencyUpgradeAmount.text = UpgradeItems.GetDetailsUpgradeCost(itemId).ToString();
        }

        /// <summary>
        /// Item ids starting with "Gun-" get the weapon stat line, all others the level list; the
        /// jump scroll targets current level + 2.
        /// </summary>
        private void ShowDescriptions(CharacteristicsValue currentCharacteristic, string itemId, bool needScroll)
        {
            var upgradeCurrentItemLevel = currentItemCharacteristic.GetCurrentLevel() + 2;

            if (itemId.StartsWith("Gun-"))
            {
                RefreshWeaponDescriptions(itemId, currentCharacteristic);
            }
            else
            {
                RefreshCommonDescriptions(itemId, currentCharacteristic);
            }

            if (needScroll)
            {
                UpdateScrollPosition(upgradeCurrentItemLevel);
            }
        }

        /// <summary>
        /// Instantiates levelsCount rows under the container and keys them from 2; Dictionary.Add
        /// throws on a duplicate key, so this runs once per instance.
        /// </summary>
        private void CreateDescriptions(int levelsCount)
        {
            for (int i = 0; i < levelsCount; i++)
            {
                var descriptionElement = UIHelper.AddChild(upgradeItemsContainer, upgradeItemElementPrefab);
                var element = descriptionElement.GetComponent<UpgradeItemLevelElement>();
                upgradeItemLevelElements.Add(i + 2, element);
            }
        }

        /// <summary>
        /// Configures each row with description text from the item's selector button; row key i + 2
        /// is complete when i + 1 &lt; current level + 2, e.g. at level 3 rows 2–5 are complete and
        /// row 5 is also the current one.
        /// </summary>
        private void RefreshCommonDescriptions(string itemId, CharacteristicsValue currentCharacteristic)
        {
            weaponsUpgradesPanel.SetActive(false);
            commonUpgradesPanel.SetActive(true);

            mainWindowTransform.sizeDelta = new Vector2(mainWindowTransform.sizeDelta.x, commonWindowHeight);

            var upgradeCurrentItemLevel = currentCharacteristic.GetCurrentLevel() + 2;
            var countChild = upgradeItemsContainer.transform.childCount;

            if (countChild > 0)
            {
                for (int i = 0; i < countChild; i++)
                {
                    var buttonObject = SelectEquipment.instance.GetSelectorButton(itemId);
                    var uiHandler = buttonObject.GetComponent<UIHandler>();
                    string upgradeItemText = uiHandler.GetDescription(i);
                    var levelElement = upgradeItemLevelElements[i + 2];
                    bool IsThisLevelAreComplete = i + 1 < upgradeCurrentItemLevel;

                    if (levelElement == null)
                    {
                        continue;
                    }
                    levelElement.ConfigureItem(i + 2, IsThisLevelAreComplete, upgradeItemText, i + 2 == upgradeCurrentItemLevel);
                }
                // With 14 rows, Count + 1 is 15, the last key; that row's arrow is hidden.
                var maxLevelElement = upgradeItemLevelElements[upgradeItemLevelElements.Count + 1];
                maxLevelElement?.HideArrow();

            }
            CheckIfNeedSelectCurrentUpgradableItem();
        }



        /// <summary>
        /// Reads weapon damage values at level -1, the current level, the next level clamped to
        /// -1..13 and level 13, and passes them to SetLine with 13 as the last argument.
        /// </summary>
        private void RefreshWeaponDescriptions(string gunId, CharacteristicsValue currentCharacteristic)
        {
            weaponsUpgradesPanel.SetActive(true);
            commonUpgradesPanel.SetActive(false);

            mainWindowTransform.sizeDelta = new Vector2(mainWindowTransform.sizeDelta.x, weaponsWindowHeight);

            int currentLevel = currentCharacteristic.GetCurrentLevel();
            // E.g. current level 13 gives a next level of 13, so the current and next values
            // match.
            int nextLevel = Mathf.Clamp(currentCharacteristic.GetCurrentLevel() + 1, -1, 13);

            float parameterMaxValue = UpgradesHandler.GetWeaponDamageUpgradeValue(gunId, -1, 1);
            float parameterCurrentValue = UpgradesHandler.GetWeaponDamageUpgradeValue(gunId,
                currentCharacteristic.GetCurrentLevel(), 1);
            float parameterNextValue = UpgradesHandler.GetWeaponDamageUpgradeValue(gunId, nextLevel, 1);
            float parameterMaxValueOnThisWeapon = UpgradesHandler.GetWeaponDamageUpgradeValue(gunId, 13, 1);
            weaponsStatsLineController.SetLine(parameterMaxValue, parameterMaxValueOnThisWeapon, parameterCurrentValue,
                 parameterNextValue, currentLevel, 13);
        }

        /// <summary>
        /// Jumps without animation; ScrollToItem is the animated path.
        /// </summary>
        private void UpdateScrollPosition(int currentLevel)
        {
            float normalizedNewPosition = GetScrollPositionByLevel(currentLevel);
            upgradeItemsScrollRect.content.anchoredPosition = new Vector2(
                upgradeItemsScrollRect.content.anchoredPosition.x,
                normalizedNewPosition);
        }

        /// <summary>
        /// Coroutine for a finished upgrade on the shown item: with no characteristic it only
        /// redraws; otherwise it disables the ScrollRect so dragging cannot move the content, lerps
        /// toward the new level, then plays the finish animation and sound and redraws.
        /// </summary>
        private IEnumerator ScrollToItem(string itemId)
        {
            var characteristic = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            if (characteristic == null)
            {
                ShowInfoByLevel(itemId, false);
                yield break;
            }

            upgradeItemsScrollRect.enabled = false;

            int level = characteristic.GetCurrentLevel() + 2;
            targetScrollPosition = GetScrollPositionByLevel(level);
            currentScrollPosition = upgradeItemsScrollRect.content.anchoredPosition.y;

            float scrollSpeed = scrollSpeedMultiplier;
            // Mathf.Lerp clamps its t to 0–1, so once deltaTime times the growing speed reaches 1
            // the position lands on the target and the loop ends within 10 units.
            while (Math.Abs(currentScrollPosition - targetScrollPosition) > SCROLL_POSITION_DELTA)
            {
                currentScrollPosition = Mathf.Lerp(currentScrollPosition, targetScrollPosition,
                    Time.deltaTime * scrollSpeed);

                upgradeItemsScrollRect.content.anchoredPosition = new Vector2(
                    upgradeItemsScrollRect.content.anchoredPosition.x,
                    currentScrollPosition);

                scrollSpeed *= 1.1f;
                yield return null;
            }

            currentScrollPosition = targetScrollPosition;

            upgradeItemsScrollRect.enabled = true;

            PlayFinishAnimation(itemId);
            PlayUpgradeItemAudio();
            ShowInfoByLevel(itemId, false);
            // Calling ShowDescriptions after ShowInfoByLevel refreshes the rows even when
            // ShowInfoByLevel skipped its rebuild.
            ShowDescriptions(currentItemCharacteristic, itemId, false);
        }

        /// <summary>
        /// Content offset: level 2 or lower gives 0; otherwise top padding plus 135 per level above
        /// 2, clamped to 0–1885, e.g. level 6 with padding 20 gives 20 + 4 * 135 = 560.
        /// </summary>
        private float GetScrollPositionByLevel(int currentLevel)
        {
            int new_pos = 0;

            if (currentLevel > 2)
            {
                new_pos = verticalLayoutGroup.padding.top + (currentLevel - 2) * (130 + 5);
            }

            new_pos = Mathf.Clamp(new_pos, 0, 1885);
            return new_pos;
        }

        /// <summary>
        /// Does nothing for levels outside the built rows.
        /// </summary>
        private void SetFillValueToUpgradeLevelElement(float fillValue, int level)
        {
            var levelElement = GetLevelElement(level);
            if (levelElement == null)
            {
                return;
            }

            levelElement.SetFillAmount(fillValue);
        }

        /// <summary>
        /// Both id and class must be non-empty for the upgrade buttons to act.
        /// </summary>
        private bool IsValidSelectedItem()
        {
            return !string.IsNullOrEmpty(selectedItem.ItemId) && !string.IsNullOrEmpty(selectedItem.ItemClass);
        }

        private bool UserHasMoney()
        {
            var userMoneyAmount = PlayFabUserInfoCtrl.GetCurrency("MO");
            return userMoneyAmount >= savedRealMoneyCost;
        }

        private bool UserHasDetails()
        {
            int currenDetails = PlayFabUserInfoCtrl.GetCurrency("GD");
            int detailsForUpgrade = UpgradeItems.GetDetailsUpgradeCost(selectedItem.ItemId);

            return currenDetails >= detailsForUpgrade;
        }

        /// <summary>
        /// Positive when the user is short, e.g. a cost of 50 with 30 held gives 20.
        /// </summary>
        private int GetUserDetailsMistmatch()
        {
            return UpgradeItems.GetDetailsUpgradeCost(selectedItem.ItemId) - PlayFabUserInfoCtrl.GetCurrency("GD");
        }

        /// <summary>
        /// Rows are built here, before any SetItemInfo; the two event subscriptions are undone in
        /// OnDestroy.
        /// </summary>
        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            progressionObject.SetActive(false);
            CreateDescriptions(14);
            adsButton.InitializeAdsButton(AdsCtrl.AdsType.UpgradeSpeedUpAds, ShowAdsCallback, OnClickAdsButton);
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded += OnItemUpgraded;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        /// <summary>
        /// Makes the free skips available again for the next account.
        /// </summary>
        private void OnLogOut()
        {
            notFreeUpgradeElements.Clear();
        }

        /// <summary>
        /// A failed ad restores the buttons; a successful one reloads user info, and its callback
        /// redraws and clears the in-progress flag.
        /// </summary>
        private void ShowAdsCallback(bool result)
        {
            if (!result)
            {
                EnableAdsUI(true);
                return;
            }

            PlayFabUserInfoCtrl.UpdateUserInfo(res =>
            {
                ShowInfoByLevel(selectedItem.ItemId, false);
                UpdateUpgradableItemState(selectedItem.ItemId);
                playfabRequestInProgress = false;
            }, true, true);
        }

        /// <summary>
        /// Locks the panel while the ad plays, until ShowAdsCallback runs.
        /// </summary>
        private void OnClickAdsButton()
        {
            EnableAdsUI(false);
        }

        /// <summary>
        /// True unlocks (clears the flag, hides the progress object, shows the upgrade-now panel);
        /// false does the reverse.
        /// </summary>
        private void EnableAdsUI(bool value)
        {
            playfabRequestInProgress = !value;
            progressionObject.SetActiveSafe(!value);
            SetUpgradeNowPanelState(value);
        }

        /// <summary>
        /// Animates only when the panel is fully visible and the upgraded item is the selected one;
        /// otherwise it redraws and plays the sound right away.
        /// </summary>
        private void OnItemUpgraded(string itemId)
        {
            // Alpha of 1 is the visible state set by Show.
            bool needScroll = canvasGroup.alpha >= 1f && selectedItem.ItemId == itemId;
            if (needScroll)
            {
                // Keeps the row locked so the animation at the end of ScrollToItem plays on it.
                KeepLockedState(itemId);
                StartCoroutine(ScrollToItem(itemId));
            }
            UpdateUpgradableItemState(itemId);
            if (!needScroll)
            {
                ShowInfoByLevel(itemId, false);
                PlayUpgradeItemAudio();
            }
        }

        private void OnDestroy()
        {
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded -= OnItemUpgraded;
            upgradeItemLevelElements.Clear();
            PlayFabLoginCtrl.onLogOut -= OnLogOut;

        }

        private void PlayUpgradeItemAudio()
        {
            UIHelper.PlayAudioClip(itemUpgradedAudio);
        }

        /// <summary>
        /// Refreshes the selector button and button states in SelectEquipment, then every UIHandler
        /// under the icon; weapon handlers also get Refresh.
        /// </summary>
        private void UpdateUpgradableItemState(string itemId)
        {
            SelectEquipment.instance.UpdateUpgradableState(itemId);
            SelectEquipment.instance.UpdateButtonsStateByUpgrades();
            var uiHandlerComponents = iconHolder.GetComponentsInChildren<UIHandler>();
            if (uiHandlerComponents != null)
            {
                foreach (var uiHandler in uiHandlerComponents)
                {
                    uiHandler.UpdateUpgradableItem();
                    var weaponUIHandler = uiHandler as WeaponUIHandler;
                    if (weaponUIHandler != null)
                    {
                        weaponUIHandler.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Both branches format the full duration of the current level; the live countdown is
        /// written by Update.
        /// </summary>
        private string GetTimerValue(CharacteristicsValue characteristic, string itemId)
        {
            var remainingTime = TimeSpan.FromSeconds(UpgradeItems.GetUpgradeDurationForCurrentLevel(itemId));
            if (characteristic.IsUnderUpgradeButNotUpgradedYet)
            {
                return Core.Helpers.StringFormatHelper.TimeSpanForGay(remainingTime, false, 2u);
            }

            var upgradeDuration = TimeSpan.FromSeconds(UpgradeItems.GetUpgradeDurationForCurrentLevel(itemId));
            return Core.Helpers.StringFormatHelper.TimeSpanForGay(upgradeDuration, false, 2u);
        }

        /// <summary>
        /// Speed-up recommendation: ShowPanel opens the panel, UpdatePanel only reloads the item
        /// info.
        /// </summary>
        public void ShowPanel(UpgradeItemSpeedUpRecommendationDetails details)
        {
            ShowRecommendation(details.GameplayItemType, true, details.TargetItemId);
        }

        public void UpdatePanel(UpgradeItemSpeedUpRecommendationDetails details)
        {
            ShowRecommendation(details.GameplayItemType, false, details.TargetItemId);
        }

        /// <summary>
        /// Returns null for both detail types: no reminder point.
        /// </summary>
        public Vector2? GetReminderScreenPoint(UpgradeItemSpeedUpRecommendationDetails details)
        {
            return null;
        }

        public void ShowPanel(UpgradeItemRecommendationDetails details)
        {
            ShowRecommendation(details.GameplayItemType, true, details.TargetItemId, details.NewCharacterId);
        }

        public void UpdatePanel(UpgradeItemRecommendationDetails details)
        {
            ShowRecommendation(details.GameplayItemType, false, details.TargetItemId, details.NewCharacterId);
        }

        public Vector2? GetReminderScreenPoint(UpgradeItemRecommendationDetails details)
        {
            return null;
        }

        /// <summary>
        /// On show it force-selects the recommended character if given, switches the game panel to
        /// ability or common slots by item type, selects the item and opens the panel; then it
        /// always loads the item info and refreshes state. Show(true) runs before SetItemInfo, so
        /// its tutorial lookup uses the id selected before this call.
        /// </summary>
        private void ShowRecommendation(GameplayItemType itemType, bool show, string itemId, string newCharacterId = null)
        {
            var gamePanel = WindowManager.GetWindow<MatchGamePanel>();
            if (show && newCharacterId != null)
            {
                CharactersPanel.ForceSelectCharacter(newCharacterId);
            }
            if (show)
            {
                if (itemType == GameplayItemType.AbilityType)
                {
                    gamePanel.OnEquipmentToAbilitySlots();
                }
                else
                {
                    gamePanel.OnEquipmentToCommonSlots();
                }
                if (SelectEquipment.instance != null)
                {
                    SelectEquipment.instance.SelectItemWithId(itemId);
                }
                Show(true);
            }
            SetItemInfo(itemId);
            UpdateUpgradableItemState(itemId);
        }
    }
}
