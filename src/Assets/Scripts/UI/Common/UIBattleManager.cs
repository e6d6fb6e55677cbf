/*
 * Singleton root of the battle HUD. It exposes the serialized sub-managers, switches HUD objects
 * and canvases on and off, and reacts to network events: it shows the waiting panel on disconnect
 * and hides it on connect. Awake subscribes to those events and OnDestroy unsubscribes, both only
 * when a network controller exists. Static helpers forward status-bar calls to the instance.
 * Player bars asked for before the instance exists are queued and added in Start.
 */
using System;
using System.Collections.Generic;

using Core;
using Core.GameLogic.InGameMessages;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Aspects.HealthAspects;

using Assets.Scripts.UI.EventImage;
using Assets.Scripts.UI.EventText;
using Assets.Scripts.UI.Healthbars;
using Assets.Scripts.UI.MiniMap;
using Assets.Scripts.UI.Patterns;
using Assets.Scripts.UI.PlayerControll;
using Tutorial.UGUI;

using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

using Debug = Core.Debug;

namespace Assets.Scripts.UI.Common
{
    [RequireComponent(typeof(Canvas))]
    public class UIBattleManager : SingletonMonobehaviour<UIBattleManager>, IUIController
    {
        /// <summary>
        /// Filled lazily from hudObjects on the first SetActiveHudCanvases call and never
        /// refreshed, so canvases created later under HUD objects are not toggled.
        /// </summary>
        private readonly List<Canvas> hudCanvases = new List<Canvas>();
        private UIMiniMapController miniMapController;
        [SerializeField] [UsedImplicitly] private RectTransform canvasTransform;
        [SerializeField] [UsedImplicitly] private UIStatusBarManager statusBarManager;
        [SerializeField] [UsedImplicitly] private UIWarningController warningController;
        [SerializeField] [UsedImplicitly] private UITextManager textManager;
        [SerializeField] [UsedImplicitly] private UIImageManager imageManager;
        [SerializeField] [UsedImplicitly] private UIPanelsController panelsController;
        [SerializeField] [UsedImplicitly] private UIButtonFactory buttonFactory;
        [SerializeField] [UsedImplicitly] private Joystick movementJoystick;
        [SerializeField] [UsedImplicitly] private Joystick attackJoystick;
        [SerializeField] [UsedImplicitly] private GameObject[] hudObjects;
        [SerializeField] [UsedImplicitly] private UICommonSettings commonSettings;

        public TeleportTransitionImage TransitiveImage;

        /// <summary>
        /// Static, so player bars requested before the manager exists are stored and added in
        /// Start, which then clears them.
        /// </summary>
        private static Dictionary<HealthAspect, HealthVisualAspectConfig> playersHealthAspects = new Dictionary<HealthAspect, HealthVisualAspectConfig>();

        /// <summary>
        /// Changed only by SetActiveHudCanvases; DisableHud and EnableHud leave it unchanged.
        /// </summary>
        public bool IsHudEnabled { get; private set; }

        public UIStatusBarManager StatusBarManager
        {
            get { return statusBarManager; }
        }

        public UITextManager TextManager
        {
            get { return textManager; }
        }

        public UIImageManager ImageManager
        {
            get { return imageManager; }
        }

        public UIWarningController WarningController
        {
            get { return warningController; }
        }

        public UIPanelsController Panels
        {
            get { return panelsController; }
        }

        public UIButtonFactory ButtonFactory
        {
            get { return buttonFactory; }
        }

        public RectTransform CanvasTransform
        {
            get { return canvasTransform; }
        }

        public UIMiniMapController MiniMapController
        {
            get { return miniMapController; }
        }

        public IJoystick MovementJoystick
        {
            get { return movementJoystick; }
        }

        public IJoystick FiringJoystick
        {
            get { return attackJoystick; }
        }

        public UICommonSettings CommonSettings
        {
            get { return commonSettings; }
        }

        public void ShowWaitingPlaceScreen()
        {
            DisableHud();
            panelsController.WaitingPanel.Show(false);
        }

        public void ShowBattleUI()
        {
            // Once the finish board state is reached, this call leaves the HUD and waiting panel
            // as they are.
            if (GameState.IsFinishBoardState())
            {
                return;
            }

            EnableHud();
            panelsController.WaitingPanel.Hide();
        }

        protected override void Awake()
        {
            base.Awake();

            Debug.LogUI("UIBattleManager - initialize");
            IsHudEnabled = true;
            if (Client.UnityNetworkController != null)
            {
                Client.UnityNetworkController.OnConnected += OnConnect;
                Client.UnityNetworkController.OnDisconnected += OnDisconnect;
            }
            else
            {
                Debug.LogErrorUI("UIBattleManager - Network controller are null! Did we try use it on tutorial?");
            }
        }

        private void Start()
        {
            // Start runs after Awake. The queue is cleared only after the loop, because removing
            // entries while enumerating a Dictionary throws.
            foreach (var row in playersHealthAspects)
            {
                StatusBarManager.AddPlayerStatusBar(row.Key, row.Value);
            }
            playersHealthAspects.Clear();
        }

        /// <summary>
        /// Returns silently when no manager exists. ReferenceEquals skips Unity's overloaded null
        /// check, so a destroyed manager that is still referenced is passed through.
        /// </summary>
        public static void AddCapturablePointStatusBar(ICapturableAspect pointaAspect)
        {
            UIBattleManager manager = Instance;
            if (ReferenceEquals(manager, null))
            {
                return;
            }
            manager.StatusBarManager.AddCapturablePointStatusBar(pointaAspect);
        }

        public static void AddCapturableBridgeStatusBar(ICapturableAspect bridgeAspect)
        {
            Instance.StatusBarManager.AddCapturableBridgeStatusBar(bridgeAspect);
        }

        public static void AddCapturableWaterBottleVisualAspect(IWaterBottleAspect waterBottleAspect)
        {
            Instance.StatusBarManager.AddCapturableWaterBottleStatusBar(waterBottleAspect);
        }

        /// <summary>
        /// Without an instance, the pair is queued and null is returned, so the caller gets no
        /// element for a queued bar. Only the first config queued for an aspect is kept; later
        /// duplicates are ignored.
        /// </summary>
        public static UIPlayerStatusBarElement AddPlayerStatusBar(HealthAspect healthAspect, HealthVisualAspectConfig healthVisualConfig)
        {
            if (UIBattleManager.Instance == null)
            {
                if (!playersHealthAspects.ContainsKey(healthAspect))
                {
                    playersHealthAspects.Add(healthAspect, healthVisualConfig);
                }
                return null;
            }
            return UIBattleManager.Instance.StatusBarManager.AddPlayerStatusBar(healthAspect, healthVisualConfig);
        }

        public static void RemovePlayerStatusBar(HealthAspect healthAspect)
        {
            // Removing before the instance exists drops the queued entry, so Start won't create
            // that bar.
            if (UIBattleManager.Instance == null)
            {
                if (playersHealthAspects.ContainsKey(healthAspect))
                {
                    playersHealthAspects.Remove(healthAspect);
                }
                return;
            }
            UIBattleManager.Instance.StatusBarManager.RemoveStatusBar(healthAspect);
        }

        public static void ShowPlayerCastBar(HealthAspect healthAspect, float time)
        {
            Instance.StatusBarManager.ShowPlayerCastBar(healthAspect, time);
        }

        public static void HidePlayerCastBar(HealthAspect healthAspect)
        {
            Instance.statusBarManager.HidePlayerCastBar(healthAspect);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (Client.UnityNetworkController == null)
            {
                Debug.LogUI("UIBattleManager - Unity network controller are null. Is this tutorial?");
                return;
            }
            Client.UnityNetworkController.OnConnected -= OnConnect;
            Client.UnityNetworkController.OnDisconnected -= OnDisconnect;
        }

        /// <summary>
        /// MiniMapController is null until this is called; it searches this object's children once.
        /// </summary>
        public void InitMinimapControllerAccess()
        {
            miniMapController = GetComponentInChildren<UIMiniMapController>();
        }

        public void ExitToMainMenu()
        {
            Client.ScenesManager.ExitToMenu();
        }

        public void ShowAnnouncement(short userId, SpecialKillMessageType type, Team team)
        {
            WarningController.ShowAnnouncement(userId, type, team);
        }

        public void ShowFastFinishPanel(string playePlayFabId, float timeout)
        {
            Panels.FastFinishPanel.ShowFastFinishPanel(playePlayFabId, timeout);
        }

        public void ShowFastFinishResultPanel(bool fastFinishConfirmed, int teamId)
        {
            Panels.FastFinishPanel.ShowFastFinishResultPanel(fastFinishConfirmed, teamId);
        }

        /// <summary>
        /// Unlike DisableHud, this disables only the Canvas components, so the HUD objects and
        /// their scripts stay active.
        /// </summary>
        public void DisableCanvasHud()
        {
            SetActiveHudCanvases(false);
        }

        public void EnableCanvasHud()
        {
            SetActiveHudCanvases(true);
        }

        public void DisableHud()
        {
            for (int i = 0; i < hudObjects.Length; i++)
            {
                hudObjects[i].SetActive(false);
            }
        }

        public void EnableHud()
        {
            for (int i = 0; i < hudObjects.Length; i++)
            {
                hudObjects[i].SetActive(true);
            }
        }

        /// <summary>
        /// On the first call, every Canvas under every HUD object is collected, then all get the
        /// same enabled state.
        /// </summary>
        private void SetActiveHudCanvases(bool state)
        {
            if (hudCanvases.Count == 0)
            {
                for (int i = 0; i < hudObjects.Length; i++)
                {
                    hudCanvases.AddRange(hudObjects[i].GetComponentsInChildren<Canvas>());
                }
            }

            IsHudEnabled = state;
            for (int i = 0; i < hudCanvases.Count; i++)
            {
                hudCanvases[i].enabled = state;
            }
        }

        /// <summary>
        /// Hides the joysticks and the equip HUD but leaves hudObjects and IsHudEnabled unchanged.
        /// </summary>
        public void HideBattleUI()
        {
            attackJoystick.gameObject.SetActive(false);
            movementJoystick.gameObject.SetActive(false);
            GetComponent<UGUIEquipHandler>().DisableHud();
        }

        private void OnConnect()
        {
            // Exceptions are caught and logged here so a failure while switching panels doesn't
            // reach the code raising the network event.
            try
            {
                SetWaitingPanel(false);
            }
            catch (Exception e)
            {
                Debug.LogErrorUI("UIBattleManager - ������ UI-�� �� OnConnect:" + e);
            }
        }

        private void OnDisconnect()
        {
            try
            {
                SetWaitingPanel(true);
            }
            catch (Exception e)
            {
                Debug.LogErrorUI("UIBattleManager - ������ UI-�� �� OnDisconnect:" + e);
            }
        }

        /// <summary>
        /// true means disconnected: the HUD is turned off and the waiting panel shown, except in
        /// the Tutorial and FinisBoard states. false hides the panel and turns the HUD back on.
        /// </summary>
        private void SetWaitingPanel(bool value)
        {
            if (value)
            {
                if (GameState.activeState == GameState.State.Tutorial || GameState.activeState == GameState.State.FinisBoard)
                {
                    return;
                }

                DisableHud();
                panelsController.WaitingPanel.Show(true);
            }
            else
            {
                // The panel is hidden before the state check, so it closes even in the Tutorial
                // and FinisBoard states, where the HUD stays as it is.
                panelsController?.WaitingPanel?.Hide();

                if (GameState.activeState == GameState.State.Tutorial || GameState.activeState == GameState.State.FinisBoard)
                {
                    return;
                }

                EnableHud();
            }
        }
    }
}
