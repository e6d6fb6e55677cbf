/*
 * Drives the per-hero upgrade window, which shows free chips, the "MO" currency and one element
 * per characteristic, and sends learn, buy-chip, immediate-upgrade and decrease requests through a
 * shared UpgradesRequestHelper. SetWindowActive opens it for a hero and UpdateWindow re-reads that
 * hero's upgrade data. Every successful request calls UpdateWindow back, and UpdateWindow raises
 * OnUpdateWindow, which ConflictWindowInCharacterUpgradeBlock uses to react.
 * IncreaseCharacteristic picks the next step: the conflict window if any upgrade is still running,
 * the buy-chips window if chips are short, the speed-up window if this characteristic is itself
 * running, or else a learn request. Chip purchases reuse countChipsToBuy and
 * lastCharacteristicsName, which the buy-chips path stores earlier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.CharacterUpgrade;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UI.UGUI;
using UI.UGUI.Recommendations;
using UnityEngine;
using UnityEngine.UI;
using Core.Upgrades;
using Core.Metrica;
using Core.Helpers;

namespace SolleTia.CharacterUpgrades.UI
{
    /// <summary>
    /// Also serves as the recommendation panel for both hero upgrade recommendations, which open
    /// the window on the recommended hero.
    /// </summary>
    public class CharacterUpgradeBlock : MonoBehaviour,
        IRecommendationPanel<UpgradeHeroSpeedUpRecommendationDetails>,
        IRecommendationPanel<UpgradeHeroRecommendationDetails>
    {
        [SerializeField] protected List<GameObject> tutorialMessages;

        [SerializeField] [UsedImplicitly] [Header("UI elements")]
        private Text freeCharacterChipsCountText;

        [SerializeField] private Text billsCountText;
        [SerializeField] private GameObject loadingObject;
        [SerializeField] private UpgradeInfoBlock upgradeInfoBlock;
        public GameObject rankPrefab;
        public GameObject rankHolder;
        private RankUIHandler savedRank;

        [SerializeField] private CharacterOffset[] charactersOffsets;

        [SerializeField] [Header("Characteristics element")]
        private UpgradeCharacteristicsElement[] upgradeCharacteristicsElements;

        private UpgradesRequestHelper requestHelper = new UpgradesRequestHelper();
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Creates the rank widget under rankHolder on first access. If AddChild or GetComponent
        /// yields null, the field stays null, so the next access tries again and callers must
        /// null-check.
        /// </summary>
        private RankUIHandler Rank
        {
            get
            {
                if (savedRank == null)
                {
                    savedRank = UIHelper.AddChild(rankHolder, rankPrefab)?.GetComponent<RankUIHandler>();
                }

                return savedRank;
            }
        }

        public UpgradeInfoBlock UpgradeInfoBlock => upgradeInfoBlock;

        /// <summary>
        /// The hero whose data UpdateWindow loads and whose name goes into every backend request.
        /// </summary>
        private string CurrentCharacterName { get; set; }
        /// <summary>
        /// Refreshed by each UpdateWindow call. Methods given an empty character name fall back to
        /// this snapshot.
        /// </summary>
        public CharacterUpgradeCharacteristics CurrentUpgradeCharacteristic { get; private set; }

        /// <summary>
        /// Fade speed for DelayedActivate: 1 gives a fade of about one second, 2 about half a
        /// second.
        /// </summary>
        [SerializeField] private float closeDelaySpeed = 1f;

        [SerializeField] private GameObject buyPremiumBlock;
        [SerializeField] private Text buyPremiumText;

        [SerializeField] private GameObject playFabErrorBlock;
        [SerializeField] private Text playFabErrorText;

        [SerializeField] private GameObject decreaseWarningObject;
        [SerializeField] private GameObject buyBillsWindow;
        [SerializeField] private GameObject buyChipsWindow;
        [SerializeField] private ConflictWindowInCharacterUpgradeBlock upgradeConflictWindow;
        [SerializeField] private SpeedUpHeroUpgradeWindow speedUpHeroUpgradeWindow;
        public UpgradesRequestHelper RequestHelper => requestHelper;

        /// <summary>
        /// Stored by DecreaseCharacteristic and read after the warning is confirmed in
        /// ForceDecreaseCharacteristics.
        /// </summary>
        private string decreasingCharacteristicsName;

        /// <summary>
        /// Raised at the end of every UpdateWindow, after all elements are refreshed.
        /// </summary>
        public Action OnUpdateWindow;
        [SerializeField]
        private Text chipsCostText;
        /// <summary>
        /// Shortfall set by UpdateBuyChipsWindow and later bought by BuyAdditionalChips.
        /// </summary>
        private int countChipsToBuy;
        /// <summary>
        /// The characteristic a purchase retries or reopens the chip window for, set by
        /// IncreaseCharacteristic and BuyAdditionalChipsAndUpgradeCharacteristics.
        /// </summary>
        private string lastCharacteristicsName;
        [SerializeField] private BuyChipPackButtonWithCount[] buyChipsButtons;
        [SerializeField] private ReminderOptions[] reminderOptions;



        public static event Action<CharacteristicType> OnCharacteristicsChanged;

        /// <summary>
        /// Opens the window for a hero, or for the selected hero when characterName is empty, with
        /// all sub-dialogs closed. force skips the fade-in.
        /// </summary>
        public void SetWindowActive(bool force = false, string characterName = "")
        {
            // Activating first runs OnEnable, which caches canvasGroup before the alpha write
            // below, and lets StartCoroutine run on an active object.
            gameObject.SetActive(true);
            decreaseWarningObject.SetActive(false);
            buyBillsWindow.SetActive(false);
            buyChipsWindow.SetActive(false);
            upgradeConflictWindow.Deactivate();

            if (string.IsNullOrEmpty(characterName))
                characterName = EquipmentManager.SelectedCharacterId;

            CurrentCharacterName = characterName;

            // This second fallback only changes the local name used for the unlock and premium
            // checks. CurrentCharacterName keeps the value set above.
            if (string.IsNullOrEmpty(characterName))
                characterName = PlayFabEquipmentCtrl.SelectedCharacter;

            Rank?.Show(false);
            UpdateWindow();
            var state = CharactersPanel.GetCharacterUnlockState(characterName);
            var isUnlocked = state == CharacterState.Unlocked;
            
            if (!isUnlocked)
            {
                if (state == CharacterState.LockedByLevel)
                {
                    // The format argument is NextCharacterUnlockLevel() + 1, so a returned 4 is
                    // shown as 5.
                    buyPremiumText.text = string.Format(Localization.Get("characters_menu_choose_hero_at_level", true),
                        PlayFabCharacterCtrl.NextCharacterUnlockLevel() + 1);
                }
                else if (state == CharacterState.LockedByNotBought)
                {
                    buyPremiumText.text = Localization.Get("characters_menu_buy_to_unlock", true);
                }
            }

            if (force)
            {
                canvasGroup.alpha = 1;
                gameObject.SetActive(true);
            }
            else
            {
                StartCoroutine(DelayedActivate(true));
            }

            // The premium prompt is shown for any hero that is not in the available list, whatever
            // its lock state.
            buyPremiumBlock.SetActive(!PlayFabCharacterCtrl.AvaileableCharacters.Contains(characterName));

            playFabErrorBlock.gameObject.SetActive(false);
            requestHelper.Initialize(playFabErrorBlock, playFabErrorText);
            TutorialEventsCtrl.SetEvent("CharacterUpgrade", true);
        }

        /// <summary>
        /// Fades out through the same coroutine, so the object is deactivated only when the fade
        /// ends.
        /// </summary>
        public void CloseWindow()
        {
            OnRecommendationPanelClosed?.Invoke();
            StartCoroutine(DelayedActivate(false));

            if (DynamicTutorialsController.Instance != null)
                DynamicTutorialsController.Instance.RaiseSuitableTutorial();
        }

        public void OnCustomizeButtonClick()
        {
            // Hides at once, without the fade, before the shop panel is pushed.
            canvasGroup.alpha = 0;
            gameObject.SetActive(false);
            Metrica.ReportEventShopEnter("CharacterCustomize");
            WindowManager.PushPanel(PanelType.ShopPanel, true, newPanel => { newPanel.GetComponent<ShopPanel>().OnMenuClickByName("Wardrobe"); });
        }

        /// <summary>
        /// Lerps alpha from begin to end once per frame while t advances by deltaTime ×
        /// closeDelaySpeed. The loop ends only when closeDelaySpeed is positive. The last frame may
        /// stop short of end, so alpha is then set exactly.
        /// </summary>
        private IEnumerator DelayedActivate(bool activate)
        {
            var t = 0f;
            var begin = activate ? 0 : 1;
            var end = activate ? 1 : 0;

            while (t < 1)
            {
                canvasGroup.alpha = Mathf.Clamp01(Mathf.Lerp(begin, end, t));
                t += Time.deltaTime * closeDelaySpeed;
                yield return null;
            }

            canvasGroup.alpha = end;
            gameObject.SetActive(activate);
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // The change handler is subscribed only while enabled, and OnDisable removes it, so
            // disabled windows ignore hero switches.
            UIPanelsHandler.RegisterPanel(HandledPanel.Upgrades, true);
            CharactersPanel.OnCharacterChanged += CharactersPanelOnCharacterChanged;
            canvasGroup = GetComponent<CanvasGroup>();
        }

        private void CharactersPanelOnCharacterChanged(string characterId, CharacterState characterState)
        {
            // Reopens on the newly picked hero with no fade.
            SetWindowActive(true, characterId);
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Upgrades, false);
            CharactersPanel.OnCharacterChanged -= CharactersPanelOnCharacterChanged;
            TutorialEventsCtrl.SetEvent("CharacterUpgradeFinished", true);
        }

        private void SetUIInfoBlock()
        {
            freeCharacterChipsCountText.text = CurrentUpgradeCharacteristic.GetFreeChipsCount().ToString();
            billsCountText.text = PlayFabUserInfoCtrl.GetCurrency("MO").ToString();
        }

        private int tutorialUpgradesCounter;

        /// <summary>
        /// Copies each characteristic into the element whose CharacteristicName matches its key.
        /// Keys with no element are skipped. Every element then updates its decrease button.
        /// </summary>
        public void SetUpgradesElements()
        {
            // The counter grows on each refresh during the character-upgrade tutorial and resets
            // to 0 otherwise, so the last argument is true from the second refresh within the
            // tutorial onward.
            if (TutorialManager.IsTutorialInProgress(TutorialType.TutorialCharacterUpgrade))
            {
                tutorialUpgradesCounter++;
            }
            else
            {
                tutorialUpgradesCounter = 0;
            }

            foreach (var characteristic in CurrentUpgradeCharacteristic.characteristics)
            {
                var element = upgradeCharacteristicsElements
                    .FirstOrDefault(e => e.CharacteristicName.Equals(characteristic.Key));
                if (element != null)
                    element.SetElement(characteristic.Value, CurrentUpgradeCharacteristic.CharacterName,
                        tutorialUpgradesCounter > 1);
            }

            foreach (var element in upgradeCharacteristicsElements)
            {
                element.SetDecreaseButtonState();
            }
        }

        /// <summary>
        /// Re-reads the current hero's data and hides the loading overlay, so it also serves as the
        /// completion callback of every request.
        /// </summary>
        public void UpdateWindow()
        {
            CurrentUpgradeCharacteristic =
                PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(CurrentCharacterName);
            loadingObject.SetActive(false);
            SetUIInfoBlock();
            SetUpgradesElements();
            OnUpdateWindow?.Invoke();
        }

        /// <summary>
        /// An empty characterName uses the cached snapshot. Otherwise that hero's data is read
        /// fresh, as the conflict window does for the hero whose upgrade is running.
        /// </summary>
        public void IncreaseCharacteristic(string characteristicName, string characterName)
        {
            lastCharacteristicsName = characteristicName;
            var usedCharacteristics = string.IsNullOrEmpty(characterName)
                ? CurrentUpgradeCharacteristic
                : PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(characterName);

            var characteristic = usedCharacteristics.characteristics[characteristicName];

            // A characteristic whose timer has passed counts as free even while it is still marked
            // IsUnderUpgrade.
            if (!characteristic.IsUnderUpgrade ||
                characteristic.TimeToActivate < PlayFabCtrl.ServerTime)
            {
                // Only one upgrade may run at a time across all heroes. The first running one
                // found opens the conflict window and stops here.
                foreach (var pair in PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades.Values)
                {
                    foreach (var charVal in pair.characteristics)
                    {
                        if (charVal.Value.IsUnderUpgrade && charVal.Value.TimeToActivate >= PlayFabCtrl.ServerTime)
                        {
                            upgradeConflictWindow.Activate(charVal.Key, charVal.Value, characteristicName, characteristic, pair.CharacterName);
                            return;
                        }
                    }
                }

                // Costs are indexed by the target level: a characteristic at level 2 reads
                // ChipsCharacteristicsCosts[3].
                var chooseCharacteristic = ChipsUpgradeSystem.ChipsCharacteristicsCosts[characteristic.GetCurrentLevel() + 1];
                if (usedCharacteristics.GetFreeChipsCount() < chooseCharacteristic)
                {
                    UpdateBuyChipsWindow(characteristicName, characterName);
                    return;
                }
                
                EnableLoadingBlock();
                requestHelper.BeginLearnCharacteristics(characteristicName, CurrentCharacterName, UpdateWindow);
            }
            else if (characteristic.GetCurrentLevel() != -1)
            {
                speedUpHeroUpgradeWindow.Activate(characteristicName, characteristic, CurrentCharacterName);
            }
        }

        /// <summary>
        /// Sets up the buy-chips window. With a cost of 5 and 2 free chips, countChipsToBuy is 3
        /// and the cost text shows ChipCost × 3.
        /// </summary>
        private void UpdateBuyChipsWindow(string characteristicName, string characterName)
        {
            var characteristics = string.IsNullOrEmpty(characterName)
                ? CurrentUpgradeCharacteristic
                : PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(characterName);
            var characteristic = characteristics.characteristics[characteristicName];
            var chooseCharacteristic = ChipsUpgradeSystem.ChipsCharacteristicsCosts[characteristic.GetCurrentLevel() + 1];
            countChipsToBuy = chooseCharacteristic - characteristics.GetFreeChipsCount();
            chipsCostText.text = (ChipsUpgradeSystem.ChipCost * countChipsToBuy).ToString();
            // Remaining room under the per-upgrade chip cap. Each pack button is capped at it, so
            // a 10-chip pack with 4 chips of room offers 4.
            var availableChipsForUpgrade = ChipsUpgradeSystem.MaxChipsForUpgrade - characteristics.GetTotalChipsCount();

            foreach (var buyChip in buyChipsButtons)
            {
                buyChip.PackButton.SetButton(buyChip.ChipsCount < availableChipsForUpgrade 
                                                    ? buyChip.ChipsCount 
                                                    : availableChipsForUpgrade, this);
            }
            // Shown when free chips are short or the hero is still below the chip cap.
            buyChipsWindow.SetActive(characteristics.GetFreeChipsCount() < chooseCharacteristic ||
                                     characteristics.GetTotalChipsCount() < ChipsUpgradeSystem.MaxChipsForUpgrade);
        }

        /// <summary>
        /// Plays "Show" from the start only if the overlay was hidden, so repeat calls do not
        /// restart the animation.
        /// </summary>
        public void EnableLoadingBlock()
        {
            if (!loadingObject.activeSelf)
            {
                loadingObject.SetActive(true);
                var animator = loadingObject.GetComponent<Animator>();
                animator.Play("Show", -1, 0);
            }
        }

        [UsedImplicitly]
        public void DecreaseCharacteristic(string characteristicName)
        {
            decreasingCharacteristicsName = characteristicName;
            decreaseWarningObject.SetActive(true);
        }

        /// <summary>
        /// Buys chipsCount chips, then runs the immediate upgrade on the chosen characteristic,
        /// whose callback runs onFinish.
        /// </summary>
        public void BuyAdditionalChipsAndUpgradeCharacteristics(Action onFinish, string newCharacteristicsName, int chipsCount)
        {
            lastCharacteristicsName = newCharacteristicsName;
            BuyChipsCommonPart(false, () =>
            {
                
                ImmediateUpgradeCharacteristics(onFinish, newCharacteristicsName);
            }, newCharacteristicsName, chipsCount);
        }

        public void ImmediateUpgradeCharacteristics(Action onFinish, string newCharacteristicsName)
        {
            loadingObject.SetActive(true);

            var animator = loadingObject.GetComponent<Animator>();
            animator.Play("Show", -1, 0);
            requestHelper.ImmediatelyUpgradeCharacteristics(newCharacteristicsName, CurrentCharacterName, () =>
            {
                buyChipsWindow.gameObject.SetActive(false);
                loadingObject.SetActive(false);
                UpdateWindow();
                onFinish?.Invoke();
            });
        }

        [UsedImplicitly]
        public void BuyAdditionalChips(bool beginUpgradeImmediately)
        {
            // Chips are bought with "MO". If the balance is too low, the buy-bills prompt opens
            // and no request is sent.
            if (ChipsUpgradeSystem.ChipCost * countChipsToBuy > PlayFabUserInfoCtrl.GetCurrency("MO"))
            {
                buyBillsWindow.SetActive(true);
                return;
            }
            
            BuyChipsCommonPart(beginUpgradeImmediately, null, lastCharacteristicsName, countChipsToBuy);
        }

        /// <summary>
        /// The chip item id is built from the current hero, so chips always go to
        /// CurrentCharacterName.
        /// </summary>
        private void BuyChipsCommonPart(bool beginUpgradeImmediately, Action onFinishAction, string characteristicsName, int chipsCount)
        {
            var itemId = $"Chip-{CurrentCharacterName}";

            loadingObject.SetActive(true);

            var animator = loadingObject.GetComponent<Animator>();
            animator.Play("Show", -1, 0);
            // Order matters in this callback: UpdateWindow refreshes CurrentUpgradeCharacteristic
            // before IncreaseCharacteristic, whose empty name makes it read that snapshot with the
            // new chip count.
            requestHelper.BuyChips(itemId, chipsCount, false, () =>
            {
                buyChipsWindow.gameObject.SetActive(false);
                loadingObject.SetActive(false);
                UpdateWindow();
                onFinishAction?.Invoke();
                if (beginUpgradeImmediately)
                    IncreaseCharacteristic(characteristicsName, string.Empty);
            });
        }

        [UsedImplicitly]
        public void ForceDecreaseCharacteristics()
        {
            decreaseWarningObject.SetActive(false);
            EnableLoadingBlock();
            requestHelper.DecreaseCharacteristicsLevel(decreasingCharacteristicsName, CurrentCharacterName,
                UpdateWindow);
        }

        [UsedImplicitly]
        public void GoToShopForBills()
        {
            buyBillsWindow.SetActive(false);
            WindowManager.PushPanel(PanelType.ShopPanel, true,
                newPanel => { newPanel.GetComponent<ShopPanel>().OnMenuClickByName("Money"); });
        }

        [UsedImplicitly]
        public void GoToShopForChips()
        {
            buyChipsWindow.SetActive(false);
            WindowManager.GetWindow<MatchPanelChestsUIHandler>().OnBuyChestChipPress();
        }

        [UsedImplicitly]
        public void GoToShopForPremium()
        {
            upgradeConflictWindow.Deactivate();
            WindowManager.PushPanel(PanelType.ShopPanel, true,
                newPanel => { newPanel.GetComponent<ShopPanel>().OnClickPremiums(); });
        }

        public void ShowBuyBillsWindow()
        {
            buyBillsWindow.gameObject.SetActive(true);
        }

        /// <summary>
        /// After the purchase, the buy-chips window is rebuilt for lastCharacteristicsName with the
        /// updated counts.
        /// </summary>
        public void BuyChips(int count)
        {
            loadingObject.SetActive(true);
            var itemId = $"Chip-{CurrentCharacterName}";

            requestHelper.BuyChips(itemId, count, true, () =>
            {
                UpdateWindow();
                loadingObject.SetActive(false);
                UpdateBuyChipsWindow(lastCharacteristicsName, CurrentCharacterName);
            });
        }

        public event Action OnRecommendationPanelClosed;

        public void ShowPanel(UpgradeHeroSpeedUpRecommendationDetails details)
        {
            // Both recommendation types open the window on the recommended hero. UpdatePanel does
            // nothing and no reminder point is given.
            ShowRecommendation(details.UpgradeCharacterInfo.CharacterId);
        }

        public void UpdatePanel(UpgradeHeroSpeedUpRecommendationDetails details)
        {
        }

        public Vector2? GetReminderScreenPoint(UpgradeHeroSpeedUpRecommendationDetails details)
        {
            return null;
        }

        public void ShowPanel(UpgradeHeroRecommendationDetails details)
        {
            ShowRecommendation(details.UpgradeCharacterInfo.CharacterId);
        }

        public void UpdatePanel(UpgradeHeroRecommendationDetails details)
        {
        }

        public Vector2? GetReminderScreenPoint(UpgradeHeroRecommendationDetails details)
        {
            return null;
        }

        /// <summary>
        /// Finds the reminder anchor for a characteristic and converts its world position to screen
        /// space with the main camera.
        /// </summary>
        private Vector2? GetReminderPosition(string characteristicId)
        {
            var option = reminderOptions.FirstOrDefault(o => o.CharacteristicId == characteristicId);
            return RectTransformUtility.WorldToScreenPoint(Camera.main, option.targetTransform.position);
        }

        /// <summary>
        /// Selects the hero in the characters panel first, then opens the window on it with a fade.
        /// </summary>
        private void ShowRecommendation(string characterId)
        {
            CharactersPanel.ForceSelectCharacter(characterId);
            SetWindowActive(force: false, characterName: characterId);
        }
    }

    /// <summary>
    /// Inspector link from a characteristic id to the RectTransform used as its reminder anchor.
    /// </summary>
    [Serializable]
    public class ReminderOptions
    {
        public string CharacteristicId;
        public RectTransform targetTransform;
    }
}
