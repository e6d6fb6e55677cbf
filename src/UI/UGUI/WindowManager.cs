/*
 * Drives the front-end UI on two tracks: a navigation stack of full-screen panels and a
 * priority-ordered queue of popup windows shown one at a time. Panels are switched with
 * SetRootPanel, PushPanel and the Pop methods, which toggle GameObjects found by PanelType in
 * managedPanels. OnShowMatchGamePanel, OnGameLoaded and CheckCustomWindows call
 * CheckManageableWindows. That method picks the windows due at that moment, sorts them and shows
 * the first. Each window's close callback then shows the next until the queue empties and the
 * after-show actions run. A static instance, set in Awake and cleared in OnDestroy, backs every
 * static entry point.
 */
using System;
using SolleTia.BackEnd;
using UI.ResultScreen;
using UI.UGUI.Offers;
using System.Collections.Generic;
using System.Collections;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using Debug = Core.Debug;

namespace UI.UGUI
{
    public class WindowManager : MonoBehaviour
    {
        #pragma warning disable 0649
        /// <summary>
        /// GameObjects that must carry an IManageableWindow component; Awake turns them into
        /// managedWindowsList.
        /// </summary>
        [SerializeField] protected List<GameObject> managedWindows = new List<GameObject>();
        /// <summary>
        /// Only these entries can be pushed or set as root, via GetPanelByType; otherPanels feed
        /// only the WindowsContainer lookup.
        /// </summary>
        [SerializeField] protected List<PanelTypeEntry> managedPanels = new List<PanelTypeEntry>();
        [SerializeField] protected List<PanelTypeEntry> otherPanels = new List<PanelTypeEntry>();
        [SerializeField] protected EventSystem eventSystem;
        /// <summary>
        /// Seconds a ResultNotReady window may keep the queue waiting before it is dropped.
        /// </summary>
        [SerializeField] protected float checkNonReadyWindowsTimeout = 5f;
        #pragma warning restore 0649

        /// <summary>
        /// Static and keyed by WindowId, so ShowAtLoadGame windows stay marked across WindowManager
        /// instances for the whole process.
        /// </summary>
        protected static Dictionary<string, bool> windowShowedAtLoadGame = new Dictionary<string, bool>();
        /// <summary>
        /// Per-instance record for other show moments; Awake and OnDestroy clear it, so those
        /// windows can show again once per instance.
        /// </summary>
        protected Dictionary<IManageableWindow, bool> windowShowedStatusDictionary = new Dictionary<IManageableWindow, bool>();
        /// <summary>
        /// Сюда попадают только те окна, які должны быть показаны.
        /// </summary>
        protected List<IManageableWindow> windowsStack = new List<IManageableWindow>();
        /// <summary>
        /// список окон для управления вне зависимости, нужно показывать их или нет.
        /// </summary>
        protected List<IManageableWindow> managedWindowsList = new List<IManageableWindow>();

        /// <summary>
        /// Handle of the latest readiness wait, stopped and cleared when that wait finishes.
        /// </summary>
        Coroutine waitForNonReadyWindowCoroutine;

        /// <summary>
        /// Run once, then cleared, by the next OnShowMatchGamePanel, even when no instance exists.
        /// </summary>
        private static List<Action> frontendActions = new List<Action>();
        /// <summary>
        /// Run when a check queues at least one window that is not ResultNotReady; otherwise
        /// discarded unrun.
        /// </summary>
        private static List<Action> beforeShowFrontEndPanelsActions = new List<Action>();
        public enum AfterActionType
        {
            ShowMatchingPanel
        }

        /// <summary>
        /// One list per action type. Lists are emptied after running, but their keys remain.
        /// </summary>
        private static Dictionary<AfterActionType, List<Action>> afterShowFrontEndPanelsActions =
            new Dictionary<AfterActionType, List<Action>>();

        /// <summary>
        /// Top of the stack is the visible panel; the bottom element is the root.
        /// </summary>
        protected Stack<GameObject> panelsStack = new Stack<GameObject>();


        protected static WindowManager instance;
        private static WindowsContainer windowsContainer;

        public static EventSystem EventSystem
        {
            get
            {
                if (instance == null)
                {
                    return null;
                }
                return instance.eventSystem;
            }
        }
        /// <summary>
        /// With no instance the comparison is against null and yields false.
        /// </summary>
        public static bool PopupWindowsInProcessing => instance?.windowsStack?.Count > 0;

        void Awake()
        {
            // Last awakened manager wins; the static API always targets it.
            instance = this;

            windowShowedStatusDictionary.Clear();
            windowsStack.Clear();
            panelsStack.Clear();

            PlayFabCtrl.onLoadBasic += ClearPlayerPrefsWindowInfo;
            PlayFabLoginCtrl.onLogOut += OnLogout;

            // A GameObject without the interface adds null here.
            foreach (var window in managedWindows)
            {
                IManageableWindow windowComponent = window.GetComponent<IManageableWindow>();
                managedWindowsList.Add(windowComponent);
            }

            // Copies level thresholds from specific window types into FinishGameInfoContainer
            // before any window is checked.
            SetInfoAboutCheckedLevels(managedWindowsList);

            // Built from both panel lists, managedPanels first, so an otherPanels entry of the
            // same script type replaces it.
            windowsContainer = new WindowsContainer(managedPanels,otherPanels);
        }

        void OnDestroy()
        {
            instance = null;
            windowsContainer = null;

            // Unsubscribed so the static events no longer reach a destroyed manager.
            PlayFabCtrl.onLoadBasic -= ClearPlayerPrefsWindowInfo;
            PlayFabLoginCtrl.onLogOut -= OnLogout;

            windowShowedStatusDictionary.Clear();
        }

        public static void CheckCustomWindows()
        {
            if (instance == null)
            {
                return;
            }
            instance.CheckManageableWindows(WindowShowMoment.ShowAtCustomConditions);
        }

        /// <summary>
        /// Builds the popup queue for one moment and starts showing it. An available tutorial part
        /// or a blocking tutorial state suppresses all popups.
        /// </summary>
        void CheckManageableWindows(WindowShowMoment momentOfCheck)
        {
            var activeTutor = TutorialManager.HasAvailableTutorialPart();

            if (!activeTutor && PosibleToShowWindows())
            {
                // A pending shop redirect wins over the popup queue. The key is consumed and the
                // premium shop opens after 0.1 s, before any window is queued.
                if (PlayerPrefs.HasKey(RedirectToShopKey()) &&
                    momentOfCheck == WindowShowMoment.ShowAtViewMatchPanel ||
                    momentOfCheck == WindowShowMoment.ShowAtEnterMatchPanel)
                {
                    PlayerPrefs.DeleteKey(RedirectToShopKey());
                    StartCoroutine(DelayedPremiumShopRedirect(0.1f));
                    return;
                }

                // The queue is rebuilt from scratch on each check.
                windowsStack.Clear();
                foreach (var window in managedWindowsList)
                {
                    // True only for the two match-panel moments.
                    bool changeStateContition =
                        (momentOfCheck == WindowShowMoment.ShowAtEnterMatchPanel
                        || momentOfCheck == WindowShowMoment.ShowAtViewMatchPanel) && momentOfCheck != WindowShowMoment.ShowAtLoadGame;
                    switch (window.ShowMoment)
                    {
                        // Login windows need a logged-in player and no per-player PlayerPrefs
                        // mark, and are skipped on load-game checks.
                        case WindowShowMoment.ShowAtLogin:
                            if (PlayFabCtrl.IsLogged && !IsWindowAlreadyShowed(window) && momentOfCheck != WindowShowMoment.ShowAtLoadGame)
                            {
                                UpdateWindowStack(window);
                            }
                            break;
                        case WindowShowMoment.ShowAtEnterMatchPanel:
                            if (!IsWindowAlreadyShowed(window) && changeStateContition)
                            {
                                UpdateWindowStack(window);
                            }
                            break;
                        // Not filtered by IsWindowAlreadyShowed, and ShowWindow never marks these,
                        // so they are queued on every match-panel check.
                        case WindowShowMoment.ShowAtViewMatchPanel:
                            if (changeStateContition)
                            {
                                UpdateWindowStack(window);
                            }
                            break;
                        case WindowShowMoment.ShowAtCustomConditions:
                            if (momentOfCheck != WindowShowMoment.ShowAtLoadGame)
                            {
                                UpdateWindowStack(window);
                            }
                            break;
                        case WindowShowMoment.ShowAtLoadGame:
                            if (!IsWindowAlreadyShowed(window))
                            {
                                UpdateWindowStack(window);
                            }
                            break;
                    }
                }

                if (windowsStack.Count > 0)
                {
                    // Sorts by descending priority, so the front is shown first: priorities 1, 5,
                    // 3 become 5, 3, 1.
                    windowsStack.Sort((x, y) => y.WindowPriority.CompareTo(x.WindowPriority));

                    int maxSize = windowsStack[0].MaxWindowsStackSizeToShow;
                    // Drops a window whose own MaxWindowsStackSizeToShow is below its index. A
                    // window at index 2 with limit 1 is removed, and i-- rechecks the element that
                    // shifted into that slot.
                    for (int i = 0; i < windowsStack.Count; i++)
                    {
                        if (windowsStack[i].MaxWindowsStackSizeToShow < i)
                        {
                            windowsStack.RemoveAt(i);
                            i--;
                        }
                    }

                    // Becomes true when any queued window is not ResultNotReady; the
                    // before-actions then run once, before the first window is shown.
                    bool haveResultNotReadyWindow = false;
                    foreach (var windowForCheck in windowsStack)
                    {
                        if (windowForCheck.ShowState != WindowShowState.ResultNotReady)
                        {
                            haveResultNotReadyWindow = true;
                            ExecuteActions(beforeShowFrontEndPanelsActions);
                            break;
                        }
                    }

                    var windowForShow = windowsStack[0];
                    ShowWindow(windowForShow);

                    // If every queued window is still waiting on its result, pending
                    // before-actions are discarded and after-actions run right away.
                    if (!haveResultNotReadyWindow)
                    {
                        beforeShowFrontEndPanelsActions.Clear();
                        ExecuteAfterActions();
                    }
                }
                else
                {
                    beforeShowFrontEndPanelsActions.Clear();
                    ExecuteAfterActions();
                }
            }
            else
            {
                // Same key as RedirectToShopKey: a redirect requested while popups are blocked is
                // dropped, not deferred.
                string premiumRedirectKey = PlayFabCtrl.PlayFabId + "ShopPremiumRedirect";
                if (PlayerPrefs.HasKey(premiumRedirectKey))
                {
                    PlayerPrefs.DeleteKey(premiumRedirectKey);
                }
            }
        }

        IEnumerator DelayedPremiumShopRedirect(float delay)
        {
            // Real-time wait, unaffected by Time.timeScale.
            yield return new WaitForSecondsRealtime(delay);
            PushPanel(PanelType.ShopPanel, callback: shopPanel =>
            {
                var shopPanelScript = shopPanel.GetComponent<ShopPanel>();
                shopPanelScript.OnClickPremiums();
            });
        }

        /// <summary>
        /// Runs and empties every after-action list. RaiseSuitableTutorial is skipped whenever a
        /// ShowMatchingPanel key exists, including one whose list was emptied earlier.
        /// </summary>
        void ExecuteAfterActions()
        {
            var dynamicTutorControllerActivated = false;

            foreach (var afterActionsKeyPair in afterShowFrontEndPanelsActions)
            {
                if (afterActionsKeyPair.Key == AfterActionType.ShowMatchingPanel)
                {
                    dynamicTutorControllerActivated = true;
                }
                ExecuteActions(afterActionsKeyPair.Value);
            }

            if (!dynamicTutorControllerActivated &&
                DynamicTutorialsController.Instance != null)
            {
                DynamicTutorialsController.Instance.RaiseSuitableTutorial();
            }
        }

        /// <summary>
        /// The key is the PlayFab id followed directly by a fixed suffix, so each player has their
        /// own redirect flag.
        /// </summary>
        public static string RedirectToShopKey()
        {
            return PlayFabCtrl.PlayFabId + "ShopPremiumRedirect";
        }

        public static void ClearRedirectToShopAction()
        {
            if (PlayerPrefs.HasKey(RedirectToShopKey()))
            {
                PlayerPrefs.DeleteKey(RedirectToShopKey());
            }
        }

        public static void OnShowMatchGamePanel()
        {
            // Front-end actions run before the instance check, so they fire even with no manager.
            ExecuteActions(frontendActions);
            if (instance == null)
            {
                UnityEngine.Debug.LogError("Window Manager isn't initialized!");
                return;
            }
            PlayFabOffersCtrl.TryShowPopupOffers();
            // Skipped while a queue is still being shown, so a repeat view does not restart it.
            if (instance.windowsStack == null || instance.windowsStack.Count == 0)
            {
                instance.CheckManageableWindows(WindowShowMoment.ShowAtViewMatchPanel);
            }
        }

        public static void OnGameLoaded()
        {
            if (instance == null)
            {
                UnityEngine.Debug.LogError("Window Manager isn't initialized!");
                return;
            }
            if (instance.windowsStack == null || instance.windowsStack.Count == 0)
            {
                instance.CheckManageableWindows(WindowShowMoment.ShowAtLoadGame);
            }
        }

        /// <summary>
        /// Null before any manager has woken and after it is destroyed.
        /// </summary>
        public static T GetWindow<T>() where T:MonoBehaviour
        {
	        return windowsContainer == null ? null : windowsContainer.GetWindow<T>();
        }

        #region Панели

        /// <summary>
        /// Устанавливает корневую панель. Закрывает все панели на всех уровнях убирая все ссылки на них
        /// Для большинства панелей лучше использовать метод PushPanel
        /// </summary>
        public static void SetRootPanel(PanelType panelType, bool animated = false, System.Action<GameObject> callback = null)
        {
            // Every panel on the stack is hidden and dropped, and the target becomes the sole
            // root. The callback receives the panel GameObject.
            if (instance == null)
            {
                UnityEngine.Debug.LogError("Window Manager isn't initialized!");
                return;
            }
            GameObject panelByType = instance.GetPanelByType(panelType);
            if (panelByType == null)
            {
                UnityEngine.Debug.LogError("Panel with type '" + panelType.ToString("G") + "' wasn't found!");
                return;
            }

            foreach (var panel in instance.panelsStack)
            {
                panel.SetActive(false);
            }
            instance.panelsStack.Clear();

            panelByType.SetActive(true);
            instance.panelsStack.Push(panelByType);
            callback?.Invoke(panelByType);
        }

        public static void PushPanel(PanelType panelType,bool disablePrevious = true, System.Action<GameObject> callback = null)
        {
            if (instance == null)
            {
                UnityEngine.Debug.LogError("Window Manager isn't initialized!");
                return;
            }
            GameObject panelByType = instance.GetPanelByType(panelType);
            if (panelByType == null)
            {
                UnityEngine.Debug.LogError("Panel with type '" + panelType.ToString("G") + "' wasn't found!");
                return;
            }

            // Requires an existing root: with an empty stack nothing is shown and the callback
            // does not run.
            if (instance.panelsStack.Count > 0)
            {
                var currentPanel = instance.panelsStack.Peek();
                // Pushing the panel already on top adds nothing, but the callback still runs.
                if (currentPanel != panelByType)
                {
                    // With disablePrevious false the previous panel stays active beneath the new
                    // one.
                    if (disablePrevious)
                    {
                        currentPanel.SetActive(false);
                    }

                    panelByType.SetActive(true);
                    instance.panelsStack.Push(panelByType);
                }
                callback?.Invoke(panelByType);
            }
        }

        public static void PopCurrentPanel()
        {
            if (instance == null)
            {
                UnityEngine.Debug.LogError("Window Manager isn't initialized!");
                return;
            }
            // The root is never popped; the new top is reactivated, undoing a disabling push.
            if (instance.panelsStack.Count > 1)
            {
                var currentPanel = instance.panelsStack.Pop();
                currentPanel.SetActive(false);
                var lastPanel = instance.panelsStack.Peek();
                lastPanel.SetActive(true);
            }
        }

        public static void PopToRootPanel()
        {
            if (instance == null)
            {
                UnityEngine.Debug.LogError("Window Manager isn't initialized!");
                return;
            }
            // Expects a root on the stack; Stack.Peek below throws InvalidOperationException when
            // the stack is empty.
            while (instance.panelsStack.Count > 1)
            {
                GameObject currentPanel = instance.panelsStack.Pop();
                currentPanel.SetActive(false);
            }

            GameObject lastPanel = instance.panelsStack.Peek();
            lastPanel.SetActive(true);
        }

        #endregion

        #region Actions

        public static void AddFrontendAction(System.Action action)
        {
            frontendActions.Add(action);
        }

        public static void AddBeforeShowPanelsActions(System.Action action)
        {
            beforeShowFrontEndPanelsActions.Add(action);
        }

        public static void AddAfterShowPanelsActions(AfterActionType type, Action action)
        {
            if (!afterShowFrontEndPanelsActions.ContainsKey(type))
            {
                afterShowFrontEndPanelsActions.Add(type, new List<Action>());
            }
            afterShowFrontEndPanelsActions[type].Add(action);
        }

        /// <summary>
        /// Runs in order, skipping nulls, then clears, so each registered action runs at most once.
        /// An action must not add to the list being run, since List enumeration throws when the
        /// list changes.
        /// </summary>
        static void ExecuteActions(List<System.Action> actions)
        {
            foreach (System.Action action in actions)
            {
                if (action == null)
                {
                    continue;
                }

                action();
            }
            actions.Clear();
        }

        #endregion

        /// <summary>
        /// First matching entry in managedPanels only, or null.
        /// </summary>
        GameObject GetPanelByType(PanelType panelType)
        {
            foreach (var panelTypeEntry in managedPanels)
            {
                if (panelTypeEntry.type == panelType)
                {
                    return panelTypeEntry.panelGameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Where the shown mark lives depends on the moment. ShowAtLogin uses a PlayerPrefs key
        /// made of PlayFabId followed directly by WindowId, which survives restarts per player.
        /// ShowAtLoadGame uses the static WindowId map. Other moments use the per-instance map.
        /// Custom-condition windows are never considered shown.
        /// </summary>
        bool IsWindowAlreadyShowed(IManageableWindow window)
        {
            if (window.ShowMoment != WindowShowMoment.ShowAtCustomConditions)
            {
                switch (window.ShowMoment)
                {
                    case WindowShowMoment.ShowAtLogin:
                        string keyForCheck = PlayFabCtrl.PlayFabId + window.WindowId;
                        return PlayerPrefs.HasKey(keyForCheck);
                    case WindowShowMoment.ShowAtLoadGame:
                        return windowShowedAtLoadGame.ContainsKey(window.WindowId) && windowShowedAtLoadGame[window.WindowId];
                    default:
                        return windowShowedStatusDictionary.ContainsKey(window) && windowShowedStatusDictionary[window];
                }
            }

            return false;
        }

        /// <summary>
        /// Mirrors IsWindowAlreadyShowed, writing the mark to the same store it reads.
        /// </summary>
        void SetWindowShowed(IManageableWindow window)
        {
            if (window.ShowMoment != WindowShowMoment.ShowAtCustomConditions)
            {
                switch (window.ShowMoment)
                {
                    case WindowShowMoment.ShowAtLogin:
                        string keyForSave = PlayFabCtrl.PlayFabId + window.WindowId;
                        PlayerPrefs.SetInt(keyForSave, 1);
                        break;
                    case WindowShowMoment.ShowAtLoadGame:
                        windowShowedAtLoadGame[window.WindowId] = true;
                        break;
                    default:
                        windowShowedStatusDictionary[window] = true;
                        break;
                }
            }
        }

        bool PosibleToShowWindows()
        {
            // Covers both Tutorial and Tutorial_Menu, plus the moment right after the combat
            // tutorial.
            if (GameState.AnyTutorialState() ||
                TutorialManager.CombatTutorJustPassed())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the current player's login marks, so ShowAtLogin windows can appear again; it
        /// runs on the basic data load and on logout.
        /// </summary>
        void ClearPlayerPrefsWindowInfo()
        {
            foreach (var window in managedWindowsList)
            {
                if (window.ShowMoment == WindowShowMoment.ShowAtLogin)
                {
                    string keyForCheck = PlayFabCtrl.PlayFabId + window.WindowId;
                    if (PlayerPrefs.HasKey(keyForCheck))
                    {
                        PlayerPrefs.DeleteKey(keyForCheck);
                    }
                }
            }
        }

        //Чистим все данные
        void OnLogout()
        {
            // The queue is also dropped, so a window still open will find no entry when it closes.
            ClearPlayerPrefsWindowInfo();
            windowsStack?.Clear();
        }

        void UpdateWindowStack(IManageableWindow window)
        {
            if (windowsStack == null)
            {
                windowsStack = new List<IManageableWindow>();
            }

            // ShouldBeNotShown windows are never queued here.
            if (window.ShowState == WindowShowState.ReadyToShow ||
                window.ShowState == WindowShowState.ResultNotReady)
            {
                windowsStack.Add(window);
            }
        }

        /// <summary>
        /// Removes the closed window and continues the queue. Each ShouldBeNotShown window
        /// ShowWindow meets calls back in here, so a run of them is drained recursively until a
        /// showable window or an empty queue is reached.
        /// </summary>
        void OnWindowClosedCallback(IManageableWindow window)
        {
            if (windowsStack != null && windowsStack.Count > 0)
            {
                windowsStack.Remove(window);
                bool needNext = windowsStack.Count > 0;

                if (needNext)
                {
                    var windowForShow = windowsStack[0];

                    // Stays true only when every remaining window is still waiting on its result.
                    // After-actions then run right after the next wait begins.
                    bool resultExecuteAfterActions = true;
                    for (int i = 0; i < windowsStack.Count; i++)
                    {
                        if (windowsStack[i].ShowState != WindowShowState.ResultNotReady)
                        {
                            resultExecuteAfterActions = false;
                            break;
                        }
                    }

                    ShowWindow(windowForShow);

                    if (resultExecuteAfterActions)
                    {
                        ExecuteAfterActions();
                    }
                }
                else
                {
                    // With the queue empty, a pending shop redirect opens the premium shop at once
                    // instead of running tutorials and after-actions.
                    if (PlayerPrefs.HasKey(RedirectToShopKey()))
                    {
                        PlayerPrefs.DeleteKey(RedirectToShopKey());
                        PushPanel(PanelType.ShopPanel, callback: shopPanel =>
                        {
                            var shopPanelScript = shopPanel.GetComponent<ShopPanel>();
                            shopPanelScript.OnClickPremiums();
                        });
                    }
                    else
                    {
                        TutorialManager.ProcessTutorials();
                        ExecuteAfterActions();
                    }
                }
            }
            else
            {
                ExecuteAfterActions();
            }
        }

        void ShowWindow(IManageableWindow window)
        {
            switch (window.ShowState)
            {
                case WindowShowState.ReadyToShow:

                    // Marked before it is shown, so a window closed immediately still counts as
                    // shown. ViewMatchPanel and custom windows are never marked.
                    if (window.ShowMoment == WindowShowMoment.ShowAtLogin ||
                        window.ShowMoment == WindowShowMoment.ShowAtEnterMatchPanel ||
                        window.ShowMoment == WindowShowMoment.ShowAtLoadGame)
                    {
                        SetWindowShowed(window);
                    }

                    // The close callback is what advances the queue; without it, later windows
                    // would never appear.
                    window.OnWindowClose = OnWindowClosedCallback;
                    window.ShowWindow();
                    break;
                case WindowShowState.ResultNotReady:
                    waitForNonReadyWindowCoroutine = StartCoroutine(WaitForNonReadyWindowCoroutine(window));
                    break;
                // The window is skipped as if it had closed, so the next one is shown or the
                // after-actions run.
                case WindowShowState.ShouldBeNotShown:
                    OnWindowClosedCallback(window);
                    break;
            }
        }

        IEnumerator WaitForNonReadyWindowCoroutine(IManageableWindow window)
        {
            // Polls every 0.5 s against a deadline of start plus checkNonReadyWindowsTimeout; with
            // the default 5 the loop ends after about ten polls or as soon as the state changes.
            float checkStartTime = Time.time;
            while (window.ShowState == WindowShowState.ResultNotReady && Time.time < checkStartTime + checkNonReadyWindowsTimeout)
            {
                yield return new WaitForSecondsRealtime(0.5f);
            }

            // Stopping this coroutine from inside ends it only at its next yield, so the decision
            // below still runs; a newer wait that the field holds is stopped, and this one decides
            // in its place.
            if (waitForNonReadyWindowCoroutine != null)
            {
                StopCoroutine(waitForNonReadyWindowCoroutine);
                waitForNonReadyWindowCoroutine = null;
            }

            // A window still not ready, or one that will not show, is dropped and the next queued
            // window is shown.
            if (window.ShowState == WindowShowState.ResultNotReady || window.ShowState == WindowShowState.ShouldBeNotShown)
            {
                windowsStack.Remove(window);
                if (windowsStack.Count > 0)
                {
                    var windowForShow = windowsStack[0];
                    ShowWindow(windowForShow);
                }
            }
            else
            {
                // Now ready, so ShowWindow takes the ReadyToShow path.
                ShowWindow(window);
            }
        }
        #region Tools UI

        /// <summary>
        /// Collects queued windows, then panels top first, and reverses the result. With panels
        /// root A under B and queue [W1, W2], the result is A, B, W2, W1. A queued window that is
        /// not a MonoBehaviour adds null.
        /// </summary>
        public static GameObject[] GetWindowsContext()
        {
            List<GameObject> result = new List<GameObject>();

            // Unity's bool conversion is also false for a destroyed manager.
            if (instance)
            {
                if (instance.windowsStack != null)
                {
                    foreach (var window in instance.windowsStack)
                    {
                        result.Add((window as MonoBehaviour)?.gameObject);
                    }
                }

                if (instance.panelsStack != null)
                {
                    foreach (var panel in instance.panelsStack)
                    {
                        result.Add(panel);
                    }
                }

                result.Reverse();
            }

            return result.ToArray();
        }

        private void SetInfoAboutCheckedLevels(List<IManageableWindow> manageableWindows)
        {
            // If several windows of one type are listed, the last one's levels are kept.
            foreach (var window in manageableWindows)
            {
                var guestOnlyWindow = window as GuestOnlyLevelupNotificationWindow;
                if (guestOnlyWindow != null)
                {
                    FinishGameInfoContainer.GuestOnlyCheckedLevels = guestOnlyWindow.GetCheckedLevels();
                }

                var changeNameWindow = window as ChangeNameWindow;
                if (changeNameWindow != null)
                {
                    FinishGameInfoContainer.ChangeNameLevel = changeNameWindow.GetCheckedLevel();
                }
            }
        }

        #endregion
    }
}
