using System;
using System.Collections;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades.UI;
using SolleTia.Matching;
using Assets.Scripts.UI.RoadMap;
using static Core.Client;
using Core.Metrica;
using static Core.SharedSingletons;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace UI.UGUI
{
	public class MatchGamePanel : MonoBehaviour
	{
		private const int CHALLENGES_TUTOR_LEVEL_SHOW_MIN = 4;
		private const int INVENTORY_UPGRADES_TUTOR_MIN_LEVEL = 3;
		
		public static string PLAYER_PREFS_AFK_LEAVE_KEY = "AFK_LEAVE_GAME";
		public static string PLAYER_PREFS_SPEEDHACK_KEY = "SPEEDHACK_LEAVE_GAME";
		public static string PLAYER_PREFS_NO_SLOT_KICK_KEY = "NO_SLOT_KICK_GAME";

		public static string PlayerPrefsAFKLeaveKey() => PLAYER_PREFS_AFK_LEAVE_KEY + PlayFabCtrl.PlayFabId;

		public static string PlayerPrefsSpeedHackKey() => PLAYER_PREFS_SPEEDHACK_KEY + PlayFabCtrl.PlayFabId;

		public static string PlayerPrefsNoSlotsKickKey() => PLAYER_PREFS_NO_SLOT_KICK_KEY + PlayFabCtrl.PlayFabId;

		[Header("RoadMap fields")]
		[SerializeField] protected GameObject roadMapPanelPrefab;
		protected RoadMapFrontendPanel roadMapPanel;

		public static event Action OnMatchGamePanelLoaded;

		public static Action OnEnterLobby;
		
		public static bool MatchLayerActive
		{
			get { return This.matchLayer.activeSelf; }
			set { This.matchLayer.SetActive(value); }
		}

		public static bool MatchButtonsActive
		{
			get { return This.matchButtonsHolder.activeSelf; }
			set { This.matchButtonsHolder.SetActive(value); }
		}

		public static bool NotWorkshopObjectsEnabled
		{
			get { return This.notWorkshopObjectsToDisable[0].activeSelf; }
			set
			{
				foreach (var obj in This.notWorkshopObjectsToDisable)
					obj.SetActive(value);
			}
		}

		public static MatchGamePanel This;

		[Header("External fields")]
		public TutorialSystemCtrl tutorialSystemCtrl;

		public GameObject tutorialLoadingScreen;

		[Header("Internal fields")]
		public GameObject equipment;
		[SerializeField] private GameObject matchLayer;
		[SerializeField] private GameObject matchButtonsHolder;
		[SerializeField] private GameObject[] notWorkshopObjectsToDisable;
		[SerializeField] private ArmoryPanel armoryPanel;
		public MatchButtonController matchButtonController;
		[HideInInspector] public GameObject spectatorButton;
		[HideInInspector] public Text connectingStatus;
		
		public SocialWarningsCtrl tournamentButton;
		public GameObject newTitleNewsIndicator;
		public GameObject armoryIndicator;
		public GameObject versionOutDatedPanel;

		private void Awake()
		{
			This = this;

			PhotonMatchCtrl.onStateChanged += OnMatchStateChanged;
			PlayFabUserInfoCtrl.onUpdateReadOnlyData += UpdateSpectatorButton;
			PlayFabTitleNewsCtrl.onNewsUpdated += UpdateTitleNews;
			ArmoryPanel.onNewUpgrade += UpdateArmoryWarning;
			PlayFabTitleDataCtrl.onTitleDataUpdated += ValidateVersion;
			GameState.onStateChanged += OnGameStateChanged;
			QuestsPanel.OnPanelActivate += OnQuestsPanelActivate;

			ConfigureTutorialManager();
		}
		
		private void OnQuestsPanelActivate()
		{
		}

		public void ConfigureTutorialManager()
		{
			TutorialManager.ConfigureTutorialManager(tutorialSystemCtrl, tutorialLoadingScreen);
		}

		[UsedImplicitly]
		void Start()
		{
			OnMatchStateChanged(PhotonMatchCtrl.state);
			StatisticCtrl.OnLobby();
			CheckReportStatuses();
			PlayFabSeasonCtrl.UpdateSeasonStats();
			UnityNetworkController.ReconnectManager.TryReconnect();
		}

		[SerializeField] private Button questsButton;
		[SerializeField] private Button perksButton;
		
		private void LateUpdate()
		{
			if (TutorialManager.IsTutorialInProgress())
			{
				if (questsButton != null)
					questsButton.interactable = false;

				if (perksButton != null)
					perksButton.interactable = false;
				
				return;
			}
		}

		void OnEnable()
		{
			UIPanelsHandler.RegisterPanel(HandledPanel.Lobby, true);
			
			WindowManager.OnShowMatchGamePanel();

			UpdateTitleNews();
			UpdateArmoryWarning();
			OnMatchStateChanged(PhotonMatchCtrl.state);
			UpdateSpectatorButton();

			if (NotWorkshopObjectsEnabled)
				FriendsOverlayPanel.Show = true;

			ValidateVersion();

			StartCoroutine(MatchGamePanelEventsWithDelay());
			StartCoroutine(UpdateAbortMatchButton());
			CurrencyDisplay.Showed = true;
			
			matchButtonController.RefreshMatchButtonsStateWithCharacter();
#if ENABLE_STEAM
			WindowManager.GetWindow<WorkshopPanel>().RefreshCreatedItems();
#endif
			OnEnterLobby?.Invoke();
		}

		IEnumerator MatchGamePanelEventsWithDelay(float delay = 0.3f, bool settedValue = true)
		{
			yield return new WaitForSeconds(delay);
			
			OnMatchGamePanelLoaded?.Invoke();
			TutorialEventsCtrl.SetEvent(TutorialEventsCtrl.TutorialGlobalEvents.GlobalEvent_MatchGamePanelActive.ToString(), settedValue);
		}

		[UsedImplicitly]
		void OnDisable()
		{
			UIPanelsHandler.RegisterPanel(HandledPanel.Lobby, false);
			TutorialEventsCtrl.SetEvent(TutorialEventsCtrl.TutorialGlobalEvents.GlobalEvent_MatchGamePanelActive.ToString(), false);
			FriendsOverlayPanel.Show = false;
		}

		[UsedImplicitly]
		void OnDestroy()
		{
			PhotonMatchCtrl.onStateChanged -= OnMatchStateChanged;
			PlayFabUserInfoCtrl.onUpdateReadOnlyData -= UpdateSpectatorButton;
			PlayFabTitleNewsCtrl.onNewsUpdated -= UpdateTitleNews;
			ArmoryPanel.onNewUpgrade -= UpdateArmoryWarning;
			PlayFabTitleDataCtrl.onTitleDataUpdated -= ValidateVersion;
			GameState.onStateChanged -= OnGameStateChanged;
			QuestsPanel.OnPanelActivate -= OnQuestsPanelActivate;
		}

		public static void CheckReportStatuses()
		{
			if (PlayerPrefs.HasKey(PlayerPrefsNoSlotsKickKey()))
			{
				PlayerPrefs.DeleteKey(PlayerPrefsNoSlotsKickKey());
				NotificationViewManager.ShowInfoWindow(Localization.Get("deathmatch_kick_disconnected_message", true));
			}

			if (PlayerPrefs.HasKey(PlayerPrefsAFKLeaveKey()))
			{
				PlayerPrefs.DeleteKey(PlayerPrefsAFKLeaveKey());
				NotificationViewManager.ShowInfoWindow(Localization.Get("reports_afk_player_notification", true));
			}

			if (PlayerPrefs.HasKey(PlayerPrefsSpeedHackKey()))
			{
				PlayerPrefs.DeleteKey(PlayerPrefsSpeedHackKey());
				NotificationViewManager.ShowInfoWindow(Localization.Get("reports_cheater_player_notification", true));
			}
			
			PlayFabBanCtrl.GetPlayerReportState(PlayFabFriendsCtrl.ReportType.ChatReport);
			PlayFabBanCtrl.GetPlayerReportState(
				PlayFabFriendsCtrl.ReportType.IngameReport,
				delegate(bool result, string errorMessage, bool ignoreProcessError)
				{
					if (This != null && !GameState.AnyTutorialState())
						This.matchButtonController.UpdateMatchButtons();
				});
		}

		public static void CloseChooseFriendPanel()
		{
			if (This != null)
				WindowManager.GetWindow<ChooseFriendPanel>().OnCancel();
		}
		
		private IEnumerator UpdateAbortMatchButton()
		{
			while (true)
			{
				var active = PhotonMatchCtrl.state !=  PhotonMatchCtrl.State.NoNe &&
				             PhotonMatchCtrl.state != PhotonMatchCtrl.State.CreatingPrivateRoom;
				
				if (!active)
					yield return new WaitForSecondsRealtime(1f);

				yield return new WaitForEndOfFrame();
			}
		}

		private void UpdateSpectatorButton()
		{
		}

		private void OnMatchStateChanged(PhotonMatchCtrl.State state)
		{
			matchButtonController.UpdateMatchButtons();
		}

		public void OnEquipment()
		{
			OnEquipmentToAbilitySlots();
		}

		public void OnEquipmentToAbilitySlots()
		{
			ActivateEquipment();
			equipment.GetComponent<SelectEquipment>().ScrollToAbility();
		}

		public void OnEquipmentToCommonSlots()
		{
			ActivateEquipment();
			equipment.GetComponent<SelectEquipment>().ScrollToCommon();
		}
		
		public void ActivateEquipment()
		{
			equipment.GetComponent<CharacterEquipmentPanel>().EnableEquipmentList(true);
			MatchLayerActive = false;
			MatchButtonsActive = false;

			if (tournamentButton != null)
				tournamentButton.gameObject.SetActive(false);
		}

		public void OnArmory()
		{
			armoryPanel.gameObject.SetActive(true);
			armoryPanel.ShowUpgradeLayer();
		}

		public void OnShop()
		{
			Metrica.ReportEventShopEnter("Shop");
			WindowManager.PushPanel(PanelType.ShopPanel);
		}

		public void OnStatistics()
		{
			WindowManager.PushPanel(PanelType.StatisticsPanel);
		}

		public void OnChallenge()
		{
			WindowManager.PushPanel(PanelType.QuestsPanel, false);
		}

		public void OnSettings()
		{
			WindowManager.PushPanel(PanelType.SettingsPanel, true,
				delegate(GameObject newPanel) { newPanel.GetComponent<SettingsPanel>().OnSettingsTabPressed(); });
		}

		public void OnLinkAccount()
		{
			WindowManager.PushPanel(PanelType.SettingsPanel, true,
				delegate(GameObject newPanel) { newPanel.GetComponent<SettingsPanel>().OnAccountTabPressed(); });
		}

		public void OnLibrary()
		{
			WindowManager.PushPanel(PanelType.LibraryPanel);
		}

		public void OnSpectator()
		{
			WindowManager.PushPanel(PanelType.SpectatorPanel, false);
		}

		public void OnRedeemPanel()
		{
			WindowManager.PushPanel(PanelType.RedeemPanel);
		}

		private void OnGameStateChanged(GameState.State newState)
		{
			try
			{
				OnMatchStateChanged(PhotonMatchCtrl.state);
			}
			catch (Exception e)
			{
				Core.Debug.LogErrorUI(e);
			}
		}

		void UpdateTitleNews()
		{
		}

		public void UpdateArmoryWarning()
		{
		}

		private void ValidateVersion()
		{
			if (PlayFabCtrl.ValidateVersion())
				return;

			if (versionOutDatedPanel != null)
				versionOutDatedPanel.SetActive(true);
		}
		
		public void ShowRoadMapFrontendPanel()
		{
			if (roadMapPanel == null)
			{
				GameObject go = Instantiate(roadMapPanelPrefab) as GameObject;

				roadMapPanel = go.GetComponent<RoadMapFrontendPanel>();
				
				roadMapPanel.Show();
			}
		}

		public void ShowUpgradesPanel(bool force)
		{
			WindowManager.GetWindow<CharacterUpgradeBlock>().SetWindowActive(force, string.Empty);
		}
		
		public void CloseRoadMapPanel()
		{
			if (roadMapPanel != null)
			{
				roadMapPanel.ShowPanel(false);
				Destroy(roadMapPanel.gameObject);
				roadMapPanel = null;
			}

			onCloseRoadmap?.Invoke();
		}
		
		public static Action onCloseRoadmap;
	}
}
