/*
 * Drives the matchmaking overlay and exposes its serialized panels through static properties
 * backed by the single instance set in Awake. Any static member used before Awake runs
 * dereferences a null instance. Initialize must supply the fade controller and create the abort
 * helper before connection changes or abort presses are handled. A disconnect outside menu states
 * stops the fade, shows the overlay and starts a 30-second countdown in the info text. A reconnect
 * fades out and stops that countdown. Server state events update the info text and interactivity.
 * AbortButtonHandlerHelper remembers the last connection status to decide whether abort just runs
 * a callback or exits to the menu.
 */
using System;
using System.Collections;
using System.Text;
using ClientSideTutorials.Scripts.ETC;
using JetBrains.Annotations;
using Assets.Scripts.RensaNor.Loading;
using Assets.Scripts.UI.Common;
using Core;
using static Core.Client;
using Core.LoadTestBots;
using static Core.SharedSingletons;
using Tutorial.DynamicTutorial;
using ClientSideTutorials.Scripts.Tutorial;
using Shared.UnityHelpers;
using UnityEngine;
using UnityEngine.UI;
using MatchTypeHandler = Core.MatchTypeHandler;

namespace UI.UGUI
{
    public class MatchingUIController : MonoBehaviour
    {
        /// <summary>
        /// Seconds ReconnectCoroutine counts down before it re-enables input and the leave button.
        /// </summary>
        private const float RECONNECT_WAITING_TIME = 30f;
        /// <summary>
        /// Shared key for the start and stop calls, so a reconnect can stop the countdown started
        /// on disconnect.
        /// </summary>
        private const string RECONNECT_COROUTINE_KEY = "MatchingReconnectCoroutine";

        /// <summary>
        /// Overwritten by each Awake, so the most recently awoken component backs all static
        /// properties.
        /// </summary>
        private static MatchingUIController instance = null;
        /// <summary>
        /// Passed to the abort helper and invoked only while it allows just closing the panel.
        /// </summary>
        public static Action OnAbortButtonPressed;

        #region Serialized fields

        [UsedImplicitly]
        [SerializeField]
        private CanvasGroup containerCanvasGroup;

        [UsedImplicitly]
        [SerializeField]
        private Canvas parentCanvas;
        
        [UsedImplicitly]
        [SerializeField]
        private MatchingInfoPanel matchingInfoPanel;

        [UsedImplicitly]
        [SerializeField]
        private FriendsPanel friendsChatPanel;

        [UsedImplicitly]
        [SerializeField]
        private UserInfoPanel userInfoPanel;

        [UsedImplicitly]
        [SerializeField]
        private GameObject customNotificationsParent;

        /// <summary>
        /// Last whole second written to the text; the countdown rebuilds its string only when this
        /// value changes.
        /// </summary>
        private int saveWaitingTime;

        [Header("Chat button components")]

        [SerializeField]
        protected GameObject unreadedMessagesGameObject;

        [SerializeField]
        protected Text unreadedMessageCount;

        [SerializeField]
        protected HotMessageUIHandler hotMessage;

        #endregion

        private FadeController fadeController;
        private bool connected;
        private AbortButtonHandlerHelper abortButtonHandlerHelper;
        /// <summary>
        /// Reused for every countdown update so no new builder is allocated each second.
        /// </summary>
        private StringBuilder stringBuilder = new StringBuilder(20);

        #region Properties

        public static GameObject UnreadedMessagesGameObject
        {
            get
            {
                return instance.unreadedMessagesGameObject;
            }
        }

        public static Text UnreadedMessageCount
        {
            get
            {
                return instance.unreadedMessageCount;
            }
        }

        public static HotMessageUIHandler HotMessage
        {
            get
            {
                return instance.hotMessage;
            }
        }

        public static GameObject CustomNotificationsParent
        {
            get
            {
                return instance.customNotificationsParent;
            }
        }

        public static MatchingInfoPanel MatchingInfoPanel
        {
            get
            {
                return instance.matchingInfoPanel;
            }
        }

        public static FriendsPanel FriendsPanel
        {
            get
            {
                return instance.friendsChatPanel;
            }
        }

        public static UserInfoPanel UserInfoPanel
        {
            get
            {
                return instance.userInfoPanel;
            }
        }

        public static bool ParentCanvasEnabled
        {
            get
            {
                return instance.parentCanvas.enabled;
            }
        }

        #endregion



        #region Public methods

        /// <summary>
        /// Input is blocked at once and restored by SafeEnableInteractivity after waitTime seconds,
        /// unless UpdatePanelByGameState stops this component's coroutines first.
        /// </summary>
        public static void DisableInteractivityOnTime(float waitTime)
        {
            instance.containerCanvasGroup.interactable = false;
            instance.StartCoroutine(instance.SafeEnableInteractivity(waitTime));
        }

        /// <summary>
        /// Only match-made games show matching text; other game types ignore these calls, and the
        /// counting methods below follow the same rule.
        /// </summary>
        public static void SetInfoText(string text, bool animateDots)
        {
            if (PlayFabSessionController.GameType == Core.GameType.GameTypes.MatchMakedGame)
            {
                MatchingInfoPanel.SetMatchingInfo(text, animateDots);
            }
        }

        public static void StartPlayersCounting()
        {
            if (PlayFabSessionController.GameType == Core.GameType.GameTypes.MatchMakedGame)
            {
                MatchingInfoPanel.StartPlayersCounting();
            }
        }

        public static void FinishPlayersCounting()
        {
            if (PlayFabSessionController.GameType == Core.GameType.GameTypes.MatchMakedGame)
            {
                MatchingInfoPanel.FinishPlayersCounting();
            }
        }

        /// <summary>
        /// Alpha is forced to 1 only when showing; hiding leaves alpha unchanged. Background images
        /// are hidden in both cases and the root canvas follows show.
        /// </summary>
        public static void ShowMatchMakingPanel(bool show)
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.MatchingOverlayPanel, show);
            if (show)
            {
                instance.containerCanvasGroup.alpha = 1.0f;
            }
                
            MatchingInfoPanel.gameObject.SetActive(show);
            instance.fadeController.ShowBackgroundImages(false);
            instance.fadeController.RootCanvasEnabled = show;
        }

        /// <summary>
        /// CallFromFrontend is set before the panel is activated and before Show runs.
        /// </summary>
        public static void ShowFriendsChatPanel(bool show)
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.ChatPanel, show);
            if (show)
            {
                instance.containerCanvasGroup.alpha = 1.0f;
            }

            FriendsPanel.CallFromFrontend = show;
            FriendsPanel.gameObject.SetActive(show);
            if (show)
            {
                FriendsPanel.Show();
            }
            
            instance.fadeController.ShowBackgroundImages(false);
            instance.fadeController.RootCanvasEnabled = show;
        }

        #endregion

        /// <summary>
        /// Must run before OnPressAbortButton or any connection change, since those paths
        /// dereference fadeController and abortButtonHandlerHelper.
        /// </summary>
        public void Initialize(FadeController newFadeController)
        {
            fadeController = newFadeController;
            abortButtonHandlerHelper = new AbortButtonHandlerHelper();
        }

        /// <summary>
        /// The helper picks between invoking OnAbortButtonPressed and exiting to the menu. Either
        /// way the current match type is unlocked and reset to Any.
        /// </summary>
        public void OnPressAbortButton()
        {
            abortButtonHandlerHelper.OnAbortMatchmakingButtonPressed(OnAbortButtonPressed);
            MatchTypeHandler.CurrentMatchTypeHandler.UpdateLockedState(false);
            MatchTypeHandler.CurrentMatchTypeHandler.SetMatchType(Core.Matchmaking.MatchType.Any);

            // The tutorial controller may be absent, so a suitable tutorial is raised only when it
            // exists.
            if (DynamicTutorialsController.Instance == null)
            {
                return;
            }
            DynamicTutorialsController.Instance.RaiseSuitableTutorial();
        }

        #region MonoBehaviour methods

        [UsedImplicitly]
        private void Awake()
        {
            // Assigned first so the static properties work for any handler registered below.
            instance = this;
            GameState.onStateChanged += OnGameStateChanged;
            Core.Client.UnityNetworkController.OnConnected += OnConnected;
            Core.Client.UnityNetworkController.OnDisconnected += OnDisconnected;
            // Server state handlers registered here are unregistered in OnDestroy.
            Core.Client.StatusManager.RegisterServerEventHandler(ClientStatusType.StateGameStarted, OnGameStarted);
            Core.Client.StatusManager.RegisterServerEventHandler(ClientStatusType.StateGameStartLoading, OnStateGameStartLoading);
            Core.Client.StatusManager.RegisterServerEventHandler(ClientStatusType.StatePlayerLoaded, OnPlayerLoaded);
        }

        private void OnStateGameStartLoading()
        {
            containerCanvasGroup.interactable = false;
        }

        /// <summary>
        /// Ignored while disconnected. Otherwise a 5-second delayed action starts the fade, with
        /// DisableAllPanels as its callback, and plays the commentator's battle clip.
        /// </summary>
        private void OnGameStarted()
        {
            if (!connected)
            {
                return;
            }
            SetInfoText(Localization.Get("lobby_preparing_scene_to_load"), false);
            SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
            {
                fadeController.StartFade(DisableAllPanels);
                Core.Client.Game.SoundFactory.GetCommentator().PlayAudioClip(Core.Client.Game.SoundFactory.GetCommentator().ToBattleClip);
            }, 5.0f);
        }

        private void OnDisconnected()
        {
            connected = false;
            OnConnectionStatusChanged(false);
        }

        private void OnConnected()
        {
            connected = true;
            OnConnectionStatusChanged(true);
        }

        /// <summary>
        /// No reconnect UI in menu or tutorial-menu states, when MenuExiter forbids rebuilding, or
        /// while a UIController instance exists.
        /// </summary>
        private void OnConnectionStatusChanged(bool status)
        {
            if (GameState.activeState == GameState.State.InMenu 
                || GameState.activeState == GameState.State.Tutorial_Menu
                || MenuExiter.ForbidToRebuildLoadingUI)
            {
                return;
            }
            if (UIController.Instance != null)
            {
                return;
            }
            SetMatchingPanelReconnectStatus(status);
        }

        /// <summary>
        /// On disconnect the fade stops and the countdown starts; on reconnect the fade starts and
        /// the countdown stops. Both paths show the overlay and pass the status to the helper, so
        /// abort exits to the menu while disconnected.
        /// </summary>
        private void SetMatchingPanelReconnectStatus(bool status)
        {
            if (!status)
            {
                fadeController.StopFade();
                SharedSingletons.CoroutinesController.StartSingletonCoroutine(RECONNECT_COROUTINE_KEY, ReconnectCoroutine(RECONNECT_WAITING_TIME));
            }
            else
            {
                fadeController.StartFade(DisableAllPanels);
                SharedSingletons.CoroutinesController.StopSingletonCoroutine(RECONNECT_COROUTINE_KEY);
            }
            ShowMatchMakingPanel(true);
            abortButtonHandlerHelper.SetDisconnectHandler(status);
        }

        /// <summary>
        /// Example: with 30 s and a 0.016 s frame, the first frame leaves 29.984, so the text shows
        /// 29. The text then changes as each whole second passes, down to 0. Afterwards input and
        /// the leave button are enabled, and load-test bots abort automatically with no callback.
        /// </summary>
        private IEnumerator ReconnectCoroutine(float waitingTime)
        {
            while (waitingTime > 0)
            {
                waitingTime -= Time.deltaTime;
                int intWaitingtime = (int) waitingTime;
                if (intWaitingtime != saveWaitingTime)
                {
                    saveWaitingTime = intWaitingtime;
                    stringBuilder.Clear();
                    string text = stringBuilder
                        .Append(Localization.Get("ingame_disconnection_message"))
                        .Append(" ")
                        .Append(Localization.Get("ingame_disconnection_message_waiting_reconnect"))
                        .Append(" ")
                        .Append(intWaitingtime)
                        .ToString();
                    SetInfoText(text, false);
                }
                yield return null;
            }

            containerCanvasGroup.interactable = true;
            MatchingInfoPanel.EnableLeaveGameObject(true);

            if (LoadTestBotsHandler.IsLoadTestBot)
            {
                abortButtonHandlerHelper.OnAbortMatchmakingButtonPressed(null);
            }
        }

        private void OnGameStateChanged(GameState.State state)
        {
            UpdatePanelByGameState(state);
        }

        /// <summary>
        /// Returning to a menu state restores interactivity, hides the leave button and stops
        /// coroutines started on this component, such as SafeEnableInteractivity.
        /// </summary>
        private void UpdatePanelByGameState(GameState.State state)
        {
            if (state == GameState.State.InMenu 
                || state == GameState.State.Tutorial_Menu)
            {
                containerCanvasGroup.interactable = true;
                MatchingInfoPanel.EnableLeaveGameObject(false);
                StopAllCoroutines();
            }
        }

        /// <summary>
        /// Used as the fade callback to close the user info panel and hide the friends and matching
        /// panels.
        /// </summary>
        private void DisableAllPanels()
        {
            UserInfoPanel.OnTapBackground();
            FriendsPanel.gameObject.SetActive(false);
            MatchingInfoPanel.gameObject.SetActive(false);
        }

        private IEnumerator SafeEnableInteractivity(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            containerCanvasGroup.interactable = true;
        }

        private void OnDestroy()
        {
            GameState.onStateChanged -= OnGameStateChanged;
            Core.Client.UnityNetworkController.OnConnected -= OnConnected;
            Core.Client.UnityNetworkController.OnDisconnected -= OnDisconnected;
            Core.Client.StatusManager.UnregisterServerEventHandler(ClientStatusType.StateGameStartLoading, OnStateGameStartLoading);
            Core.Client.StatusManager.UnregisterServerEventHandler(ClientStatusType.StateGameStarted, OnGameStarted);
            Core.Client.StatusManager.UnregisterServerEventHandler(ClientStatusType.StatePlayerLoaded, OnPlayerLoaded);
        }

        private void OnPlayerLoaded()
        {
            SetInfoText(Localization.Get("lobby_waiting_for_other_players_to_load"), true);
        }

        #endregion
    }

    /// <summary>
    /// Holds one flag that decides what an abort press does.
    /// </summary>
    public class AbortButtonHandlerHelper
    {
        /// <summary>
        /// True lets abort just invoke the given action; SetDisconnectHandler(false) makes the next
        /// press exit to the menu.
        /// </summary>
        private bool canJustClosePanel = true;

        public void SetDisconnectHandler(bool status)
        {
            canJustClosePanel = status;
        }

        /// <summary>
        /// The flag returns to true after every press, so a second press while still disconnected
        /// only invokes the action.
        /// </summary>
        public void OnAbortMatchmakingButtonPressed(Action invokeAction)
        {
            if (canJustClosePanel)
            {
                invokeAction?.Invoke();
            }
            else
            {
                ExitToMenu();
            }
            canJustClosePanel = true;
        }

        private void ExitToMenu()
        {
            Core.Client.ScenesManager.ExitToMenu();
        }
    }
}
