/*
 * Drives the chest strip on the match panel. It fills a list of slots with chest widgets built
 * from PlayFab container data, colors each slot's indicator by readiness every frame, and routes
 * clicks into normal opening, fast opening or a details window. Slot 0 gets the timer chest with
 * id "Chest-Timer", and slots from 1 onward take server containers up to the UI chest limit, which
 * also decides which of those slots are visible. CreateChests rebuilds everything from scratch on
 * Awake, on each chest update event from PlayFabChestsCtrl and on each panel toggle. The same
 * class serves as the recommendation panel for ready chests.
 */
using System;
using System.Collections.Generic;
using Core.Helpers;
using Core.Metrica;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using Tutorial.DynamicTutorial;
using UI.UGUI.Recommendations;
using UnityEngine;
using UI.UGUI;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class MatchPanelChestsUIHandler : MonoBehaviour, IRecommendationPanel<ChestReadyRecommendationDetails>
    {
        /// <summary>
        /// One slot of the strip: the images are wired in the inspector, while contentObject and
        /// chest are filled at runtime by CreateChests.
        /// </summary>
        [Serializable]
        public class ChestSlot
        {
            public Transform transform;
            public Image slotSprite;
            public Image lockedSlotSprite;
            public Image indicator;

            [HideInInspector] public GameObject contentObject;
            [HideInInspector] public ChestUIHandler chest;

            /// <summary>
            /// Resets the slot to its empty look (base sprite on, lock off) and destroys the
            /// spawned widget, so a rebuild never stacks a second widget on the same slot.
            /// </summary>
            public void Clear()
            {
                if (slotSprite != null) slotSprite.enabled = true;
                if (lockedSlotSprite != null) lockedSlotSprite.enabled = false;
                if (contentObject != null) Destroy(contentObject);
                chest = null;
            }
        }

        [SerializeField] protected ChestsPreviewPanelUIHandler chestsPreviewPanelUIHandler;
        [SerializeField] protected GameObject chestsFade;
        [SerializeField] protected GameObject chestsButton;
        [SerializeField] protected GameObject chestPrefab;
        [SerializeField] protected MatchPanelChestDetailsWindow chestDetailsWindow;
        [SerializeField] protected MatchPanelChestChipsDetailsWindow chestChipDetailsWindow;
        [SerializeField] protected Text timeLabel;
        [SerializeField] protected Color emptyColor;
        [SerializeField] protected Color notReadyColor;
        [SerializeField] protected Color readyColor;
        [SerializeField] protected Animator buttonAnimator;
        [SerializeField] protected AudioClip clickTimerChestClip;
        [SerializeField] protected AudioClip clickDefaultChestClip;
        [SerializeField] protected GameObject tutorDescriptionDefaultAnchor;

        [SerializeField] protected GameObject tutorDescriptionPremiumAnchor;
        [Header("Etc")] [SerializeField] protected Image chestImage;

        [SerializeField] protected Color disabledColor;

        [SerializeField] protected Color enabledColor;

        // Если records не хватает игры, то предпологается скрыть сундуки.
        [SerializeField] protected GameObject indicatorsObject;

        /// <summary>
        /// Cached in Awake; the LastChestState setter writes to it, so Awake must run before the
        /// first Update.
        /// </summary>
        private Button chestButtonButton;

        /// <summary>
        /// Set to ChestOpening or ChestFastOpening when an open request starts, and back to Default
        /// by the open callback or when a details or buy window is shown.
        /// </summary>
        protected State _state = State.Default;

        /// <summary>
        /// Match-count threshold checked by GetChestState: with 2 matches played the chests stay
        /// disabled, with 3 they unlock.
        /// </summary>
        private const float BattlesToOpen =3;

        [SerializeField] protected List<ChestSlot> slots = new List<ChestSlot>();

        protected enum State
        {
            /// <summary>
            /// Стандартный режим.
            /// </summary>
            Default = 0,

            /// <summary>
            /// Состояние получения сундука обычным путем(обычным).
            /// </summary>
            ChestOpening = 100,

            /// <summary>
            /// Состояние получения сундука через НВ.
            /// </summary>
            ChestFastOpening = 101
        }

        /// <summary>
        /// Starts true, so on the first frame only a false value counts as a change; a true value
        /// just sets interactable.
        /// </summary>
        private bool lastChestState = true;

        public event Action OnRecommendationPanelClosed;

        /// <summary>
        /// The setter always writes interactable, but colors, the time label and the animator flag
        /// change only on an actual transition.
        /// </summary>
        private bool LastChestState
        {
            get => lastChestState;
            set
            {
                chestButtonButton.interactable = value;

                if (lastChestState == value)
                {
                    return;
                }
                lastChestState = value;
                chestImage.color = lastChestState ? enabledColor : disabledColor;
                timeLabel.enabled = value;
                if (!lastChestState)
                {
                    buttonAnimator.SetBool("ready", false);
                }
            }
        }

        /// <summary>
        /// Static, so listeners get the panel's open or closed flag without holding a reference to
        /// this instance.
        /// </summary>
        public static Action<bool> OnClickChestButton;

        /// <summary>
        /// Subscribes to chest updates before the first build so later server changes rebuild the
        /// slots; OnDestroy removes the handler.
        /// </summary>
        [UsedImplicitly]
        private void Awake()
        {
            chestButtonButton = chestsButton.GetComponent<Button>();
            PlayFabChestsCtrl.onChestsUpdate += OnUpdateChests;

            CreateChests();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            PlayFabChestsCtrl.onChestsUpdate -= OnUpdateChests;
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            ConfigureChestsPanelWithPremium();
        }

        // выключение контроллера ведет к закрытию панели сундуков
        [UsedImplicitly]
        private void OnDisable()
        {
            // OnChests toggles, so calling it while the preview is open closes it before the
            // controller goes away.
            if (chestsPreviewPanelUIHandler.gameObject.activeSelf)
            {
                OnChests();
            }
        }

        [UsedImplicitly]
        private void Update()
        {
            bool showTimeLabel = false;
            bool anyChestIsReady = false;
            // Holds the smallest remaining time seen so far, so the label ends up showing the
            // soonest chest.
            double minTimerReady = double.MaxValue;

            // Below the match threshold the indicators are hidden and no slot is examined this
            // frame.
            LastChestState = GetChestState();
            if (!LastChestState)
            {
                indicatorsObject.SetActive(false);
                return;
            }

            indicatorsObject.SetActive(true);

            foreach (var chestSlot in slots)
            {
                // пустой слот
                if (chestSlot.contentObject == null)
                {
                    chestSlot.indicator.color = emptyColor;
                    continue;
                }
                
                // готов к открытию
                if (chestSlot.chest != null && chestSlot.chest.IsReadyForOpen())
                {
                    chestSlot.indicator.color = readyColor;
                    anyChestIsReady = true;
                    continue;
                }
                // не готов для открытия
                {
                    chestSlot.indicator.color = notReadyColor;
                    var timeToOpen = chestSlot.chest.GetTimeForOpen();
                    var timeToOpenForTotalSeconds = timeToOpen.TotalSeconds;
                    // Negative times are skipped. Example: slots needing 300 s and then 120 s
                    // first write 300 s to the label, then 120 s overwrites it because it is
                    // smaller.
                    if (minTimerReady > timeToOpenForTotalSeconds && timeToOpen.Ticks >= 0)
                    {
                        minTimerReady = timeToOpenForTotalSeconds;
                        showTimeLabel = true;
                        timeLabel.enabled = true;
                        timeLabel.text = StringFormatHelper.TimeSpanForGay(timeToOpen);
                    }
                }
            }

            // If no slot had a non-negative timer, showTimeLabel stayed false and the label is
            // hidden.
            if (timeLabel.enabled != showTimeLabel)
            {
                timeLabel.enabled = showTimeLabel;
            }

            // The button animates as ready when at least one slot passed the ready check this
            // frame.
            buttonAnimator.SetBool("ready", anyChestIsReady);
        }

        private bool GetChestState()
        {
            if (PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT) >= BattlesToOpen)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows or hides the whole chest button.
        /// </summary>
        public void ShowChestsButton(bool show)
        {
            chestsButton.SetActive(show);
        }

        //Открытие/закрытие панели сундуков
        public void OnChests()
        {
            // The new state is the opposite of the preview's current visibility, so one method
            // serves both open and close.
            bool isActive = !chestsPreviewPanelUIHandler.gameObject.activeSelf;
            if (isActive)
            {
                DynamicTutorialsController.Instance.StopAllTutorials();
                DynamicTutorial openFirstTutor =
                    DynamicTutorialsController.Instance.GetTutorialByType(
                        DynamicTutorialType.OpenFirstChestTutorial);
                // While the first-chest tutorial is unfinished, opening maps its step:
                // SelectChestWindow or ClickOnFreeChestButton raises ClickOnFreeChestButton, and
                // ClickOnBuyChestButton or ConfirmBuyFreeChestButton raises ClickOnBuyChestButton.
                if (openFirstTutor.StateInfo.isCompleted == false)
                {
                    if (openFirstTutor.StateInfo.currentStepId ==
                        DynamicTutorialStepType.SelectChestWindow.ToString()
                        || openFirstTutor.StateInfo.currentStepId ==
                        DynamicTutorialStepType.ClickOnFreeChestButton.ToString())
                        DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(
                            DynamicTutorialType.OpenFirstChestTutorial,
                            DynamicTutorialStepType.ClickOnFreeChestButton);
                    else if(openFirstTutor.StateInfo.currentStepId ==
                            DynamicTutorialStepType.ClickOnBuyChestButton.ToString() 
                            || openFirstTutor.StateInfo.currentStepId ==
                            DynamicTutorialStepType.ConfirmBuyFreeChestButton.ToString())
                        DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(
                            DynamicTutorialType.OpenFirstChestTutorial, 
                            DynamicTutorialStepType.ClickOnBuyChestButton);
                }
            }
            else
            {
                // Closing finishes the first-chest tutorial whatever step it reached, then lets
                // the controller pick another suitable tutorial.
                DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.OpenFirstChestTutorial);
                DynamicTutorialsController.Instance?.RaiseSuitableTutorial();
            }

            chestsPreviewPanelUIHandler.gameObject.SetActive(isActive);
            chestsFade.SetActive(isActive);
            OnClickChestButton?.Invoke(isActive);

            // Tells the panel registry whether the chests panel is now open.
            UIPanelsHandler.RegisterPanel(HandledPanel.Chests, isActive);
            if (isActive)
            {
                // In UGUI later siblings draw on top, so while open the button moves to the
                // third-from-last child of its parent; on close it returns to index 1.
                chestsButton.transform.SetSiblingIndex(chestsButton.transform.parent.childCount - 3);
            }
            else
            {
                chestsButton.transform.SetSiblingIndex(1);
            }

            // Slot visibility and contents are rebuilt after each toggle.
            ConfigureChestsPanelWithPremium();
            CreateChests();

            // Only closing raises the recommendation-closed event.
            if (!isActive)
                OnRecommendationPanelClosed?.Invoke();
        }

        public void HideDynamicTutorAboutFreeChest()
        {
        }

        /// <summary>
        /// Starts at 1 so slot 0 is never hidden. With a limit of 2 and four slots, slots 1 and 2
        /// are shown and slot 3 is hidden, indicator included.
        /// </summary>
        private void ConfigureChestsPanelWithPremium()
        {
            chestsPreviewPanelUIHandler.UpdateChestButtons();

            for (int i = 1; i < slots.Count; i++)
            {
                var maxValue = i <= PlayFabChestsCtrl.ChestLimitForUI();
                slots[i].transform.gameObject.SetActive(maxValue);
                slots[i].indicator.gameObject.SetActive(maxValue);
            }
        }

        /// <summary>
        /// The bool argument is ignored; any update triggers a full relayout and rebuild.
        /// </summary>
        protected void OnUpdateChests(bool res)
        {
            ConfigureChestsPanelWithPremium();
            CreateChests();
        }

        /// <summary>
        /// Clears every slot, places the timer chest, fills containers in list order, marks locked
        /// slots and reschedules the chest notification.
        /// </summary>
        protected void CreateChests()
        {
            foreach (var slot in slots)
            {
                slot.Clear();
            }

            if (slots[0].chest == null)
            {
                slots[0].contentObject = UIHelper.AddChild(slots[0].transform.gameObject, chestPrefab);
                slots[0].chest = slots[0].contentObject.GetComponent<ChestUIHandler>();
                slots[0].chest.SetChest("Chest-Timer", "Chest-Timer");
                slots[0].chest.onClickDelegete += OnClickChest;
            }

            // Tracks the longest time-to-open among placed containers, used below as the
            // notification delay.
            TimeSpan maxOpenTimeForGryzily;
            maxOpenTimeForGryzily = new TimeSpan();
            var slotIndex = 1;
            var result = PlayFabChestsCtrl.ChestLimitForUI();
            //Custom chests contained
            foreach (ChestContainerInfo item in PlayFabChestsCtrl.GetAllContainersInfoList())
            {
                // Stops at whichever comes first, the end of the slot list or the UI limit;
                // further containers are not shown.
                if (slotIndex >= slots.Count || slotIndex > result) break;


                slots[slotIndex].contentObject = UIHelper.AddChild(slots[slotIndex].transform.gameObject, chestPrefab);
                slots[slotIndex].chest = slots[slotIndex].contentObject.GetComponent<ChestUIHandler>();
                slots[slotIndex].chest.SetChest(item.containerId, item.containerCatalogItemId);
                slots[slotIndex].chest.onClickDelegete += OnClickChest;
                // Hides the empty-slot background under a filled slot.
                if (slots[slotIndex].slotSprite != null) slots[slotIndex].slotSprite.enabled = false;
                slotIndex++;
                if (ChestUIHandler.GetTimeForOpen(item.containerId) > maxOpenTimeForGryzily)
                    maxOpenTimeForGryzily = ChestUIHandler.GetTimeForOpen(item.containerId);
            }

            // For users without premium while the premium chest limit is active, every slot from
            // the first empty one to the end of the list gets the lock sprite, including slots
            // hidden by ConfigureChestsPanelWithPremium.
            bool limit = !PlayFabPremiumCtrl.UserHasPremium() && PlayFabChestsCtrl.IsPremiumChestLimitActive();
            if (limit && slotIndex < slots.Count &&
                slotIndex <= result)
            {
                for (int i = slotIndex; i < slots.Count; i++)
                {
                    if (slots[i].lockedSlotSprite != null) slots[i].lockedSlotSprite.enabled = true;
                    if (slots[i].slotSprite != null) slots[i].slotSprite.enabled = true;
                }
            }

            // slotIndex - 1 is the number of containers placed: two containers leave slotIndex at
            // 3, so the count passed is 2.
            NotificationsHandler.Instance.ScheduleChestNotification(maxOpenTimeForGryzily, slotIndex - 1);
        }

        //Открытие любого из сундуков 
        protected void OnClickChest(ChestUIHandler chest)
        {
            DynamicTutorialsController.Instance.StopAllTutorials();
            DynamicTutorialsController.Instance.StopSpecificTutorialEvent(DynamicTutorialType.OpenFirstChestTutorial,
                DynamicTutorialStepType.ClickOnFreeChestButton);
            OpenChestPanel openPanel = WindowManager.GetWindow<OpenChestPanel>();

            try
            {
                // Clicks are ignored while the open panel is already shown, so only one open runs
                // at a time.
                if (openPanel.gameObject.activeSelf)
                    return;

                if (chest.Id == "Chest-Timer")
                {
                    // The timer chest opens when its open date is already before server time or
                    // when timer chests are stored; otherwise the click does nothing.
                    if ((PlayFabChestsCtrl.GetChestOpenDate(chest.Id) - PlayFabCtrl.ServerTime).Ticks < 0 ||
                        PlayFabChestsCtrl.TimeChestsCount > 0)
                    {
                        _state = State.ChestOpening;
                        openPanel.gameObject.SetActive(true);
                        UIHelper.PlayAudioClip(clickTimerChestClip);
                        openPanel.ShowChest(chest.Id, chest.CatalogItemId);
                        // The timer callback also raises the recommendation-closed event after the
                        // shared callback.
                        PlayFabChestsCtrl.OpenTimeChest(OpenTimerChestCallBack);
                    }
                }
                else
                {
                    var container = PlayFabChestsCtrl.ContainerInfoWithId(chest.Id);
                    if (container != null)
                    {
                        // A container that is not ready shows its details window instead of
                        // opening.
                        if (chest.IsReadyForOpen())
                        {
                            _state = State.ChestOpening;
                            openPanel.gameObject.SetActive(true);
                            UIHelper.PlayAudioClip(clickDefaultChestClip);
                            openPanel.ShowChest(chest.Id, chest.CatalogItemId);
                            PlayFabChestsCtrl.OpenChest(chest.Id, OpenChestCallBack);
                        }
                        else
                        {
                            ShowChestDetailWindow(container, chest.Id);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("chest error: " + e);
                openPanel.gameObject.SetActive(false);
            }
        }

        protected void OpenTimerChestCallBack(bool result, List<ItemInstance> items, Metrica.CurrencyCategory commonCategory, ChestContainerInfo container)
        {
            OpenChestCallBack(result, items, commonCategory, container);
            OnRecommendationPanelClosed?.Invoke();
        }
        
        protected void OpenChestCallBack(
        bool result,
        List<ItemInstance> items,
        Metrica.CurrencyCategory commonCategory,
        ChestContainerInfo container
        )
        {
            // Returns to Default before passing the result, items, container and currency category
            // to the shared open-panel handler.
            _state = State.Default;
            
            OpenChestPanel.BaseOpenChestCallBack(result, items, container, commonCategory);
        }

        protected void ShowChestDetailWindow(ChestContainerInfo containerInfo, string chestId)
        {
            // Showing details counts as no open in progress.
            _state = State.Default;

            chestDetailsWindow.gameObject.SetActive(true);
            chestDetailsWindow.SetChest(containerInfo);
        }

        /// <summary>
        /// Requests a fast open and at once shows the balance minus the chest price without waiting
        /// for the server: with 500 in currency "MO" and a price of 120 the display shows 380.
        /// </summary>
        public void FastOpenChestConfirm(ChestContainerInfo containerInfo)
        {
            OpenChestPanel openPanel = WindowManager.GetWindow<OpenChestPanel>();

            _state = State.ChestFastOpening;
            openPanel.gameObject.SetActive(true);
            openPanel.ShowChest(containerInfo.containerId, containerInfo.containerCatalogItemId);
            PlayFabChestsCtrl.FastOpenChest(containerInfo.containerId, OpenChestCallBack);

            int chestPrice = PlayFabChestsCtrl.GetChestActualPrice(containerInfo.containerId);
            int nv = PlayFabUserInfoCtrl.GetCurrency("MO");
            CurrencyDisplay.This.SetMoney(nv - chestPrice, true);
        }

        public void OnBuyChestChipPress()
{
    // Shows the chip purchase details window.
    chestChipDetailsWindow.Show(true);
}

        /// <summary>
        /// Reuses the chest details window in buy mode for the given chest type.
        /// </summary>
        public void BuyChestWithTypeImplementation(ChestType chestType)
        {
            _state = State.Default;
            chestDetailsWindow.gameObject.SetActive(true);
            chestDetailsWindow.ConfigureForBuyChest(chestType);
        }

        #region IRecommendationPanel implementation

        /// <summary>
        /// Toggles the preview open (an already open preview would close) and, for users without
        /// premium, clicks the timer chest in slot 0 as if the user had.
        /// </summary>
        public void ShowPanel(ChestReadyRecommendationDetails details)
        {
            OnChests();
            if (!PlayFabPremiumCtrl.UserHasPremium())
            {
                OnClickChest(slots[0].chest);
            }
        }

        /// <summary>
        /// Nothing to refresh for this recommendation.
        /// </summary>
        public void UpdatePanel(ChestReadyRecommendationDetails details)
        {
        }

        /// <summary>
        /// Returns no reminder point for this recommendation.
        /// </summary>
        public Vector2? GetReminderScreenPoint(ChestReadyRecommendationDetails details)
        {
            return null;
        }

        #endregion
    }
}
