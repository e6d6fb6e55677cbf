/*
 * Runs the end-of-match results screen: it builds four tab buttons, walks automatically through
 * the result panels in list order, and then reveals the back button and either the in-battle
 * button or an exit help window. Show starts ProcessFinishBoardPanelsCoroutine, which switches
 * panels through SetSelectedTab; that coroutine plays a hide trigger, swaps the active panel,
 * plays a show trigger, and waits each time on _animation_show_panel_callBack, which
 * OnAnimationEnd sets. A tab click can stop the walk and run SetSelectedTab on its own, with
 * showTabsCoroutine holding whichever of the two is running. presentationFinished is set by the
 * progress panel's OnPanelShow event, by the max-level shortcut or by AutomaticOpenLastTab, and it
 * lets Update show the buttons. Leaving goes through OnClickBackButton, which clears session data,
 * fades, and exits to the menu after one real-time second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.MatchGameRoom;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using SolleTia.BackEnd;
using static Core.Client;
using Core.LoadTestBots;
using Core.Metrica;
using static Core.SharedSingletons;
using Photon;
using UI.ResultScreen;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class FinishResultsMainPanel : MonoBehaviour
    {
        /// <summary>
        /// Players at or above this level skip the step-by-step presentation: Show marks it
        /// finished and jumps straight to the progress tab.
        /// </summary>
        private const int LevelToFastShow = 39;
        /// <summary>
        /// Minimum number of matches, counting the one just played, before the in-battle button may
        /// appear.
        /// </summary>
        private const int NecessaryBattlesCount = 10;
        internal static int ANIMATOR_SHOWING = Animator.StringToHash("Show");
        internal static int ANIMATOR_PANEL_SHOW = Animator.StringToHash("Panel-Show");
        internal static int ANIMATOR_PANEL_HIDE = Animator.StringToHash("Panel-Hide");

        private static FinishResultsMainPanel instance;

        #region Public fields
        [SerializeField]
        protected GameObject backButton;
        [SerializeField]
        protected GameObject inBattleButton;
        [SerializeField]
        protected float tabButtonWidth = 200f;
        /// <summary>
        /// Gap added between neighbouring tab buttons; the negative default makes the tabs overlap,
        /// which is why the selected tab is moved to the top of the sibling order.
        /// </summary>
        [SerializeField]
        protected float tabButtonSpacing = -34;

        [SerializeField]
        private GameObject notificationWindow;
        [SerializeField]
        private GameObject exitHelpWindow;
        [SerializeField]
        private GameObject fadePanel;

        #endregion

        #region Private fields

        [Header("Panels")]
        [SerializeField]
        protected List<GameObject> panels = new List<GameObject>();
        /// <summary>
        /// Longest real-time wait, in seconds, for one panel to finish its presentation before the
        /// automatic walk moves on.
        /// </summary>
        [SerializeField]
        protected float showingPanelTimeout = 4f;

        [Header("Tabs")]
        [SerializeField]
        protected GameObject tabHandlerPrefab;
        [SerializeField]
        protected GameObject tabHandlersContainer;
        /// <summary>
        /// The panel being shown; tab clicks read it to decide whether switching is allowed, and
        /// the automatic walk advances it.
        /// </summary>
        protected GameObject currentActivePanel;
        /// <summary>
        /// Handle of the coroutine that currently owns tab switching, either the automatic walk or
        /// a single SetSelectedTab, so a new switch can stop it first.
        /// </summary>
        protected Coroutine showTabsCoroutine;
        protected List<FinishboardTabHandler> tabHandlers = new List<FinishboardTabHandler>();

        protected bool _animation_show_panel_callBack;    // set true, when show anim is finished
        /// <summary>
        /// Gates Update: once true, the back button appears and the in-battle check runs.
        /// </summary>
        protected bool presentationFinished = false;

        private bool IsLastGameRanked;

        /// <summary>
        /// Cleared by any accepted tab click, so AutomaticOpenLastTab does not override a tab the
        /// player picked.
        /// </summary>
        private bool isAbleAutomaticOpenLastTab = true;

        private bool IsMaxLevel
        {
            get
            {
                return PlayFabUserInfoCtrl.currentLevel >= LevelToFastShow;
            }
        }

        #endregion

        private bool isPanesSetted;
        public bool IsPanelSetted
        {
            get { return isPanesSetted; }
           private set
            {
                isPanesSetted = value;
            }
        }



        #region Unity lifecycle
        /// <summary>
        /// The tab buttons are built before anything can select them. Subscribing to the progress
        /// panel's OnPanelShow is the usual way presentationFinished becomes true, so panels must
        /// contain a progress panel; every entry must also carry an IFinishBoardTabPanel, because
        /// the lookups do not check for null. Load test bots leave the screen at once.
        /// </summary>
        private void Awake()
        {
            InitializeTabButtons();
            backButton.SetActive(false);
            inBattleButton.SetActive(false);
            presentationFinished = false;
            IFinishBoardTabPanel currentTab = GetTabPanelWithType(FinishBoardTabType.PlayerProgressTab);
            currentTab.OnPanelShow += OnTabPanelPresentationFinishedDelegate;
            
            if (LoadTestBotsHandler.IsLoadTestBot)
            {
                OnClickBackButton();
            }
        }

        /// <summary>
        /// Makes the in-battle decision run only once, so the click listener is added at most once
        /// and the help window is not reactivated every frame.
        /// </summary>
        private bool isBattleButtonChecked;

        private void Update()
        {
            if (presentationFinished)
            {
                if (!backButton.activeSelf)
                    backButton.SetActive(true);
                if (!inBattleButton.activeSelf && !isBattleButtonChecked)
                {
                    isBattleButtonChecked = true;
                    if (InGameButtonShowConditions())
                    {
                        var button = inBattleButton.GetComponent<Button>();
                        button.onClick.AddListener(() => OnClickInBattleButton());
                        inBattleButton.SetActive(true);
                    }
                    else
                    {
                        exitHelpWindow.gameObject.SetActive(true);
                    }
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Resets the buttons and the flag so a repeated show starts hidden. StartCoroutine runs
        /// the walk up to its first yield, so currentActivePanel is already the results panel when
        /// the max-level branch calls OnClickTabHandler.
        /// </summary>
        public void Show()
        {
            
            gameObject.SetActive(true);
            backButton.SetActive(false);
            inBattleButton.SetActive(false);
            presentationFinished = false;
            SingletonMonobehaviour<UIBattleManager>.Instance.DisableHud();

            SingletonMonobehaviour<UIBattleManager>.Instance.Panels.SettingsPanel.Hide();
            GameObject firstPanel = GetPanelWithType(FinishBoardTabType.GameResultsTab);
            showTabsCoroutine = StartCoroutine(ProcessFinishBoardPanelsCoroutine(firstPanel));
            ShowingAnimation();

            // At max level the tab click stops the automatic walk and clears
            // isAbleAutomaticOpenLastTab, so the flag is set back to true afterwards.
            if (IsMaxLevel)
            {
                presentationFinished = true;
                OnClickTabHandler(GetTabWithType(FinishBoardTabType.PlayerProgressTab));
                isAbleAutomaticOpenLastTab = true;
            }
        }

        public void SetPanel(bool isRankedGame)
        {
            IsLastGameRanked = isRankedGame;
            IsPanelSetted = true;
        }

  
        #endregion

        #region Public methods

        /// <summary>
        /// Forwards the finish data to the PlayerRankingPanel on the ranking tab's panel.
        /// </summary>
        public void SetFinishGameRank(Core.Shared.GameLogic.SessionFinisher.FinishGameData finishGameData)
        {

            GetPanelWithType(FinishBoardTabType.PlayerRankingTab).GetComponent<PlayerRankingPanel>().OnUpdateRank(finishGameData);
        }

        public FinishBoardRoadMapController GetPlayerProgressPanel()
        {
            var progressPanel = GetPanelWithType(FinishBoardTabType.PlayerProgressTab).GetComponent<PlayerProgressPanel>();
            return progressPanel.ProgressLine;
        }

        /// <summary>
        /// A switch is accepted only when the current panel has finished, allows interruption, or
        /// the player is at max level, and only when the target panel reports itself available;
        /// otherwise the click does nothing.
        /// </summary>
        private void OnClickTabHandler(FinishboardTabHandler tabHandler)
        {
            IFinishBoardTabPanel currentPanel = (currentActivePanel.GetComponent(typeof(IFinishBoardTabPanel)) as IFinishBoardTabPanel);
            if (currentPanel.PresentationFinished() || currentPanel.CouldBeInterrupted() ||  IsMaxLevel)
            {
                isAbleAutomaticOpenLastTab = false;
                IFinishBoardTabPanel nextPanel = GetTabPanelWithType(tabHandler.GetTabType());
                if(nextPanel.IsAvaialble())
                {
                 
                    // Stopping the running coroutine first keeps two tab animations from racing on
                    // the shared animation flag.
                    if(showTabsCoroutine != null)
                    {
                        StopCoroutine(showTabsCoroutine);
                        showTabsCoroutine = null;

                    }
                    showTabsCoroutine = StartCoroutine(SetSelectedTab(tabHandler.GetTabType()));
                }
            }
        }

        /// <summary>
        /// Clears and disconnects first, then shows the fade panel, and leaves through a named
        /// coroutine that waits one second before exiting.
        /// </summary>
        public void OnClickBackButton()
        {
            ClearAndUpdateData();
            fadePanel.gameObject.SetActive(true);
            CoroutinesController.StartSingletonCoroutine("LeaveToMenuCoroutine", CloseGameCoroutine());
        }
        /// <summary>
        /// Clears the stored lobby id, disconnects from the game server, and refreshes the user
        /// info from the backend.
        /// </summary>
        private static void ClearAndUpdateData()
        {
            PlayerPrefsHandler.ClearLastGameLobbyId();

            UnityNetworkController.DisconnectFromServerByUser();

            PlayFabUserInfoCtrl.UpdateUserInfo(null, true);

          
        }

        public void OnClickInBattleButton()
        {
            #region Metrica
            Core.Metrica.Metrica.ReportEventButtonClickBattle();
            #endregion
            // Blocks matching UI input for 20 seconds while the game search is prepared.
            MatchingUIController.DisableInteractivityOnTime(20f);
            MatchingUIController.SetInfoText(Localization.Get("lobby_preparing_game_search"), true);
            // These queued actions run when the menu shows its panels after leaving, so
            // matchmaking starts from the menu and not from this screen.
            WindowManager.AddBeforeShowPanelsActions(()=> MatchingUIController.ShowMatchMakingPanel(false));
            WindowManager.AddAfterShowPanelsActions(WindowManager.AfterActionType.ShowMatchingPanel,()=>
            {
                MatchingUIController.ShowMatchMakingPanel(true);
             MatchmakingController.StartMatchmake();
            });
            OnClickBackButton();
        }

        #region Private methods

       
        /// <summary>
        /// A real-time wait keeps the one-second delay for the fade even when the time scale is
        /// zero.
        /// </summary>
        private IEnumerator CloseGameCoroutine()
        {
            yield return new WaitForSecondsRealtime(1f);
            ScenesManager.ExitToMenu();
        }

        /// <summary>
        /// Returns true only when no blocking condition holds: too few matches, a pending
        /// guest-only level check, an unseen change-name window, an available tutorial part, an
        /// empty character slot, or group membership.
        /// </summary>
        private bool InGameButtonShowConditions()
        {
            int currentLevel = PlayFabUserInfoCtrl.currentLevel;
            // If this match raised the level, the checks use the new level; for example, a stored
            // level of 7 with LevelUp set gives 8.
            if(FinishGameInfoContainer.LevelUp)
            {
                currentLevel = PlayFabUserInfoCtrl.currentLevel + 1;
            }
            int matchCount = PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT);
            matchCount = matchCount + 1; // this match was not jet logged in stat


            // For example, a stored count of 9 becomes 10, which meets NecessaryBattlesCount and
            // passes.
            if (matchCount < NecessaryBattlesCount)
            {
                return false;
            }
            // Guest-only accounts are blocked when the next level is one of the checked levels and
            // there is no PlayerPrefs key for this PlayFab id and that level.
            if (PlayFabAccountCtrl.IsGuestOnlyAccount())
            {
                var checkedLevel = FinishGameInfoContainer.GuestOnlyCheckedLevels;
                if (checkedLevel != null)
                {
                    foreach (var item in checkedLevel)
                    {
                        string key = "checkedGuestOnlyLvl" + PlayFabCtrl.PlayFabId + item;
                        if (currentLevel + 1 == item && !PlayerPrefs.HasKey(key))
                        {
                            return false;
                        }
                    }
                }
            }
            // Blocked when the next level reaches the change-name level and the change-name window
            // has not been viewed yet.
            if (currentLevel + 1 >= FinishGameInfoContainer.ChangeNameLevel && !PlayFabUserNameCtrl.ChangeNameWindowViewed) 
            {
                return false;
            }
            if (TutorialManager.HasAvailableTutorialPart(currentLevel))
            {
                return false;
            }

            if (PlayFabCharacterCtrl.HasEmptySlots(currentLevel))
            {
                return false;
            }
            if (MatchRoomController.IsInGroup)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Animations
     
        /// <summary>
        /// SetSelectedTab waits on this flag after each trigger, so if this is never called when a
        /// panel animation ends, tab switching stalls.
        /// </summary>
        public void OnAnimationEnd()
        {
            _animation_show_panel_callBack = true;
        }
        /// <summary>
        /// Both trigger helpers need an Animator on this object.
        /// </summary>
        protected void ShowingAnimation()
        {
            GetComponent<Animator>().SetTrigger(ANIMATOR_SHOWING);
        }

        protected void ShowPanels(bool value)
        {
            GetComponent<Animator>().SetTrigger(value ? ANIMATOR_PANEL_SHOW : ANIMATOR_PANEL_HIDE);
        }

        /// <summary>
        /// Hides the panels, swaps in the single panel and tab of the requested type, then shows
        /// them again, waiting for the animation callback after each trigger.
        /// </summary>
        private IEnumerator SetSelectedTab(FinishBoardTabType tabType)
        {
            // The flag is cleared before each trigger so that a callback left over from an earlier
            // animation does not end the wait early.
            _animation_show_panel_callBack = false;
            ShowPanels(false);
            while(!_animation_show_panel_callBack)
            {
                yield return null;
            }
            foreach (GameObject panel in panels)
            {
                IFinishBoardTabPanel currentPanel = (panel.GetComponent(typeof(IFinishBoardTabPanel)) as IFinishBoardTabPanel);
                // Panels without the interface, or of another type, are deactivated.
                bool needToShow = currentPanel != null && currentPanel.GetPanelTabType() == tabType;
                panel.SetActive(needToShow);
                if (needToShow)
                    currentActivePanel = panel;
            }

            FinishboardTabHandler tappedHandler = null;
            foreach (FinishboardTabHandler handler in tabHandlers)
            {
                handler.Selected = handler.GetTabType() == tabType;
                if (handler.GetTabType() == tabType)
                {
                    tappedHandler = handler;
                }
            }
            if (tappedHandler != null)
            {
                var secleRect = tappedHandler.GetComponent<RectTransform>();
                // Moving the pressed tab to sibling index Count - 1 draws it above the others,
                // which overlap because of the negative spacing.
                secleRect.SetSiblingIndex(tabHandlers.Count - 1);
            }
            _animation_show_panel_callBack = false;
            ShowPanels(true);
            while (!_animation_show_panel_callBack)
            {
                yield return null;
            }
        }


        /// <summary>
        /// Returns the first panel component of the given type, or null if there is none.
        /// </summary>
        private IFinishBoardTabPanel GetTabPanelWithType(FinishBoardTabType type)
        {
            foreach(GameObject panel in panels)
            {
                IFinishBoardTabPanel currentPanel = (panel.GetComponent(typeof(IFinishBoardTabPanel)) as IFinishBoardTabPanel);
                if(currentPanel.GetPanelTabType() == type)
                {
                    return currentPanel;
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetTabPanelWithType, but returns the panel's GameObject.
        /// </summary>
        private GameObject GetPanelWithType(FinishBoardTabType type)
        {
            foreach (GameObject panel in panels)
            {
                IFinishBoardTabPanel currentPanel = (panel.GetComponent(typeof(IFinishBoardTabPanel)) as IFinishBoardTabPanel);
                if (currentPanel.GetPanelTabType() == type)
                {
                    return panel;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first tab handler of the given type, or null.
        /// </summary>
        private FinishboardTabHandler GetTabWithType(FinishBoardTabType type)
        {
            foreach (FinishboardTabHandler handler in tabHandlers)
            {
                if (handler.GetTabType() == type)
                {
                    return handler;
                }
            }
            return null;
        }

        /// <summary>
        /// Presents the auto-presentable panels one after another, each until it reports finished
        /// or showingPanelTimeout passes, and dismisses each before moving on.
        /// </summary>
        private IEnumerator ProcessFinishBoardPanelsCoroutine(GameObject startPanel)
        {
            currentActivePanel = startPanel;
            do
            {
                // This local shadows the field; "this." refers to the stored GameObject.
                IFinishBoardTabPanel currentActivePanel = (this.currentActivePanel.GetComponent(typeof(IFinishBoardTabPanel)) as IFinishBoardTabPanel);
                yield return SetSelectedTab(currentActivePanel.GetPanelTabType());
                float startTime = Time.unscaledTime;
                // Polls every 0.1 real seconds, so with the default 4-second timeout a panel that
                // never finishes is left after about 4 seconds.
                while(!currentActivePanel.PresentationFinished() && Time.unscaledTime - startTime < showingPanelTimeout)
                {
                    yield return new WaitForSecondsRealtime(0.1f);
                }
                currentActivePanel.OnDismissTabPanel();

                this.currentActivePanel = NextPanelToShow(this.currentActivePanel);
            } while(NextPanelToShow(this.currentActivePanel)!= null);

            // The final panel is shown only once the network is reachable again.
            while (ReachabilityManager.GetNetworkReachability() == NetworkReachability.NotReachable)
            {
                yield return null;
            }
            IFinishBoardTabPanel lastPanel = (this.currentActivePanel.GetComponent(typeof(IFinishBoardTabPanel)) as IFinishBoardTabPanel);
            yield return SetSelectedTab(lastPanel.GetPanelTabType());
            // Clears the handle so later tab clicks find no running walk to stop.
            if (showTabsCoroutine != null)
            {
                StopCoroutine(showTabsCoroutine);
                showTabsCoroutine = null;

            }

        }

        /// <summary>
        /// Returns the next panel after activePanel in list order that is both available and
        /// auto-presented, or null when there is none or activePanel is null.
        /// </summary>
        private GameObject NextPanelToShow(GameObject activePanel)
        {
            if (activePanel != null)
            {
                // A panel missing from the list gives index -1, so the scan starts at the first
                // panel.
                int currentActiveIndex = panels.IndexOf(activePanel);
                if (currentActiveIndex < panels.Count - 1)
                {
                    for(int k = currentActiveIndex + 1; k < panels.Count; k++)
                    {
                        GameObject panel = panels[k];
                        IFinishBoardTabPanel countTabPanel = (panel.GetComponent(typeof(IFinishBoardTabPanel)) as IFinishBoardTabPanel);
                        if (countTabPanel.IsAvaialble() && countTabPanel.ShouldBeAutoPresented())
                        {
                            return panel;
                        }
                    }
                }
            }
            return null;
        }

        
        /// <summary>
        /// Only the progress tab's OnPanelShow ends the presentation, which unlocks the buttons in
        /// Update.
        /// </summary>
        private void OnTabPanelPresentationFinishedDelegate(GameObject tabPanel)
        {
            IFinishBoardTabPanel currentPanel = (tabPanel.GetComponent(typeof(IFinishBoardTabPanel)) as IFinishBoardTabPanel);
            if (currentPanel.GetPanelTabType() == FinishBoardTabType.PlayerProgressTab)
            {
                presentationFinished = true;
            }
        }
        #endregion

        #region Tab buttons handling methods
        /// <summary>
        /// Creation order sets the left-to-right order of the tabs and the order of tabHandlers.
        /// </summary>
        private void InitializeTabButtons()
        {
            tabHandlers.Clear();
            CreateTabButtonWithType(FinishBoardTabType.GameResultsTab);
            CreateTabButtonWithType(FinishBoardTabType.PlayerRankingTab);
            CreateTabButtonWithType(FinishBoardTabType.PlayerProgressTab);
            CreateTabButtonWithType(FinishBoardTabType.GameStatisticsTab);

            int tabsCount = tabHandlers.Count;
            // Centres the row on x = 0: with 4 tabs, width 200 and spacing -34, the total is 800 -
            // 102 = 698 and the offset is 249, giving x = -249, -83, 83 and 249.
            float totalWidth = tabsCount * tabButtonWidth + tabButtonSpacing * (tabsCount - 1);
            float offcet = (totalWidth - tabButtonWidth) / 2f;
            for (int k = 0; k < tabHandlers.Count; k++)
            {
                FinishboardTabHandler handler = tabHandlers[k];
                Vector3 pos = handler.transform.localPosition;
                pos.x = k * (tabButtonWidth + tabButtonSpacing) - offcet;
                handler.transform.localPosition = pos;
            }
        }

        /// <summary>
        /// Instantiates a tab button under the container and routes its press to OnClickTabHandler.
        /// </summary>
        private void CreateTabButtonWithType(FinishBoardTabType type)
        {
            GameObject tabButton = UITools.AddChild(tabHandlersContainer, tabHandlerPrefab);
            FinishboardTabHandler handler = tabButton.GetComponent<FinishboardTabHandler>();
            handler.InitializeWithTabType(type);
            handler.onTabPressedDelegate = OnClickTabHandler;
            handler.Selected = false;
            tabHandlers.Add(handler);
        }
        #endregion

        /// <summary>
        /// Opens the progress tab at max level, otherwise the statistics tab, unless the player has
        /// already picked a tab.
        /// </summary>
        public void AutomaticOpenLastTab()
        {
            if (!isAbleAutomaticOpenLastTab)
            {
                return; 
            }

            var tabType = IsMaxLevel? FinishBoardTabType.PlayerProgressTab : FinishBoardTabType.GameStatisticsTab;
            OnClickTabHandler(GetTabWithType(tabType));
            // Set even if OnClickTabHandler refused the switch, so the buttons still appear.
            presentationFinished = true;
        }

#endregion
    }
}
