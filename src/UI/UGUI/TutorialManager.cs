/*
 * Tracks which tutorial parts the player has passed, skipped or not yet passed, stores that record
 * as JSON in PlayFab user data, and starts the next eligible part. LoadTutorialState rebuilds the
 * shared list from server data, either migrating a legacy flag or seeding defaults, and
 * SaveTutorialState writes it back. ConfigureTutorialManager subscribes to match state changes.
 * Each change runs ProcessTutorials, which asks FindTutorialPartToStart for one part by player
 * level and fixed priority. StartTutorialPart then marks that part in progress and opens a scene,
 * window or frontend setup, and FinishTutorialPart later clears the flag and records the outcome.
 * Most static methods reach their state through the single instance kept in Awake, and log and
 * return early when it is missing.
 */
using System.Collections.Generic;
using Assets.Scripts.MatchGameRoom;
using Core;
using Core.Matchmaking;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Chests;
using SolleTia.Matching;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Debug = Core.Debug;
using LoadTestBots = Core.LoadTestBots;

namespace UI.UGUI
{
	public class TutorialManager: MonoBehaviour
	{
		/// <summary>
		/// User data key whose value is a JSON object that maps each numeric TutorialType to its
		/// numeric TutorialState.
		/// </summary>
		public const string TUTORIAL_INFO_USER_DATA_KEY = "TutorialInfo";
		/// <summary>
		/// When this key is present and the new key is absent, LoadTutorialState marks the early
		/// parts passed and saves the record in the new format.
		/// </summary>
		public const string OLD_TUTORIAL_DATA_KEY = "tutoralPart1Completed";
		public const string WATER_DEFENCE_MAP_ITEM_ID = "WaterDefence";

		/// <summary>
		/// Player level thresholds, used both to pick a part to start and to mark parts already
		/// passed when a record is first created for a player above that level.
		/// </summary>
		public const int CHARACTER_UPGRADE_TUTOR_LEVEL_LIMIT = 2;
		public const int REINFORCEMENTS_AND_TOWERS_TUTOR_LEVEL_LIMIT = 4;
		public const int WATER_DEFENCE_TUTOR_LEVEL_LIMIT = 11;

		/// <summary>
		/// Recomputed by OnMatchStateChanged as true only when there is no match room or it holds
		/// at most one player; ProcessTutorials starts nothing while it is false.
		/// </summary>
		protected bool tutorialCanBeStarted;

		/// <summary>
		/// After LoadTutorialState this holds one entry per type; list order is only load order,
		/// and start priority comes from FindTutorialPartToStart.
		/// </summary>
		protected List<TutorialPartInfo> tutorialInfoList = new List<TutorialPartInfo>();
		/// <summary>
		/// Set once in Awake; every static method that checks it reads and writes fields through
		/// this object.
		/// </summary>
		protected static TutorialManager Instance;

		/// <summary>
		/// Assigned by ConfigureTutorialManager; may stay null, in which case ShowLoadingScreen
		/// does nothing.
		/// </summary>
		protected GameObject loadingScreen;
		protected TutorialSystemCtrl tutorialSystemCtrl;

		/// <summary>
		/// PlayerPrefs key whose presence, not its value, marks that the combat tutorial was just
		/// finished.
		/// </summary>
		protected static string TUTOR_COMBAT_PASSED_KEY = "FIRST_COMBAT_TUTOR_PASSED";


		/// <summary>
		/// Subscribed only after the reinforcements and towers part finishes; it unsubscribes
		/// itself first, so only the next equipment update reruns ProcessTutorials.
		/// </summary>
		private static void OnUpdateEquipment()
		{
			PlayFabEquipmentCtrl.onUpdateEquipment -= OnUpdateEquipment;
			ProcessTutorials();
		}

		/// <summary>
		/// Keeps the first manager and destroys the GameObject of any later copy; load test bots
		/// skip registration, leaving Instance null so static calls return early.
		/// </summary>
		void Awake()
		{
			if (LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
			{
				return;
			}

			if (Instance == this)
			{
				return;
			}

			if (Instance != null)
			{
				Destroy(gameObject);
			}
			else
			{
				Instance = this;
			}
		}

		void Start()
		{
			// Tutorial parts load their own scenes, so the manager must outlive scene changes.
			DontDestroyOnLoad(gameObject);
			// Starting stays blocked until the first OnMatchStateChanged evaluates the room.
			tutorialCanBeStarted = false;
		}

		/// <summary>
		/// Must be called after Awake has set Instance; stores the controller and loading screen
		/// and evaluates the current match state at once.
		/// </summary>
		public static void ConfigureTutorialManager(TutorialSystemCtrl tutorSystemCtrl, GameObject loadingScreen)
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return;
			}

			// Removing before adding keeps a single subscription when this is called more than
			// once.
			PhotonMatchCtrl.onStateChanged -= Instance.OnMatchStateChanged;
			PhotonMatchCtrl.onStateChanged += Instance.OnMatchStateChanged;

			Instance.tutorialSystemCtrl = tutorSystemCtrl;
			Instance.loadingScreen = loadingScreen;
			// Immediate evaluation lets a due tutorial start without waiting for the next state
			// change.
			Instance.OnMatchStateChanged(PhotonMatchCtrl.state);
		}

		public static void OnLogout()
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return;
			}

			// After this, match state changes no longer trigger ProcessTutorials until
			// ConfigureTutorialManager runs again.
			PhotonMatchCtrl.onStateChanged -= Instance.OnMatchStateChanged;
		}

		/// <summary>
		/// A match ending while the combat tutorial is in progress leaves the marker that
		/// CombatTutorJustPassed reads.
		/// </summary>
		public static void OnFinishCombat()
		{
			if (IsTutorialInProgress(TutorialType.TutorialCombat))
			{
				PlayerPrefs.SetString(TUTOR_COMBAT_PASSED_KEY, string.Empty);
			}
		}

		/// <summary>
		/// A combat that is not the combat tutorial removes the marker, so it only covers the time
		/// up to the next regular match.
		/// </summary>
		public static void OnStartCombat()
		{
			if (!IsTutorialInProgress(TutorialType.TutorialCombat))
			{
				if (PlayerPrefs.HasKey(TUTOR_COMBAT_PASSED_KEY))
				{
					PlayerPrefs.DeleteKey(TUTOR_COMBAT_PASSED_KEY);
				}
			}
		}

		public static bool CombatTutorJustPassed()
		{
			return PlayerPrefs.HasKey(TUTOR_COMBAT_PASSED_KEY);
		}

		/// <summary>
		/// Starts at most one part, and only when no part is already in progress.
		/// </summary>
		public static void ProcessTutorials()
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return;
			}

			if (Instance.tutorialInfoList == null || Instance.tutorialInfoList.Count == 0)
			{
				return;
			}

			TutorialPartInfo tutorialPart = FindTutorialPartToStart();
			if (tutorialPart != null && !IsTutorialInProgress())
			{
				// The loading screen goes up first and is hidden again when the room condition
				// blocks the start; StartTutorialPart hides it and re-shows it only for parts that
				// need it.
				Instance.ShowLoadingScreen(true);
				if (Instance.tutorialCanBeStarted)
				{
					if (tutorialPart.type == TutorialType.TutorialIntro)
					{
						StatisticCtrl.TutorialAutoLoad();
					}

					Debug.Log("Start turorial part " + tutorialPart.type);
					StartTutorialPart(tutorialPart);
				}
				else
				{
					Instance.ShowLoadingScreen(false);
				}
			}
		}

		/// <summary>
		/// Starts the named part without the level and priority rules of FindTutorialPartToStart
		/// and without checking for a part already in progress; a type missing from the list is
		/// ignored.
		/// </summary>
		public static void StartTutorialPart(TutorialType tutorialType)
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return;
			}

			TutorialPartInfo tutorialPart = Instance.tutorialInfoList.Find(item => item.type == tutorialType);
			if (tutorialPart != null)
			{
				StartTutorialPart(tutorialPart);
			}
		}

		/// <summary>
		/// Finishes the first in-progress part in list order, and does nothing when none is in
		/// progress.
		/// </summary>
		public static void FinishTutorialPart(
			bool skipped = false)
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return;
			}

			foreach (var partInfo in Instance.tutorialInfoList)
			{
				if (partInfo.inProgress)
				{
					FinishTutorialPart(partInfo.type, skipped);
					break;
				}
			}
		}

		/// <summary>
		/// NotPassed becomes Passed or Skipped, Skipped becomes Passed only on a non-skipped
		/// finish, and Passed never changes; the record is saved only when the state changes.
		/// Example: a Skipped part finished with skipped=false becomes Passed and is saved.
		/// </summary>
		public static void FinishTutorialPart(TutorialType tutorType, bool skipped = false)
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return;
			}

			TutorialPartInfo tutorialPartInfo = Instance.tutorialInfoList.Find(item => item.type == tutorType);
			if (tutorialPartInfo != null)
			{
				tutorialPartInfo.inProgress = false;
				Debug.Log("=====FinishTutorialPart - " + tutorialPartInfo.type.ToString("G"));

				// Finishing a schematic part prepares matchmaking for the match type it
				// introduced.
				if (tutorialPartInfo.type == TutorialType.TutorialCapturePointSchematic)
				{
					Core.Client.MatchmakingController.PrepareForTutorial(MatchType.Captured);
				}
				else if (tutorialPartInfo.type == TutorialType.TutorialGameModeWaterDefenseSchematic)
				{
					Core.Client.MatchmakingController.PrepareForTutorial(MatchType.WaterDefence);
				}

				if (tutorialPartInfo.state == TutorialState.TutorialNotPassed)
				{
					tutorialPartInfo.state = skipped ? TutorialState.TutorialSkipped : TutorialState.TutorialPassed;
					SaveTutorialState();
				}
				else if (tutorialPartInfo.state == TutorialState.TutorialSkipped)
				{
					if (!skipped)
					{
						tutorialPartInfo.state = TutorialState.TutorialPassed;
						SaveTutorialState();
					}
				}

				// The next tutorial check waits for the equipment update that follows this part.
				if (tutorialPartInfo.type == TutorialType.TutorialReinforcementsAndTowers)
				{
					PlayFabEquipmentCtrl.onUpdateEquipment += OnUpdateEquipment;
				}
			}
			else
			{
				Debug.LogError("Can't find tutorial with type " + tutorType.ToString("G"));
			}
		}

		/// <summary>
		/// Clears the list, then fills it from one of three paths: the stored JSON record, the
		/// legacy flag, or defaults for a new player.
		/// </summary>
		public static void LoadTutorialState(Dictionary<string, UserDataRecord> dataDictionary)
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return;
			}

			if (dataDictionary == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Invalid private user data was passed!");
				}

				return;
			}

			Instance.tutorialInfoList.Clear();
			if (dataDictionary.ContainsKey(TUTORIAL_INFO_USER_DATA_KEY))
			{
				// Stored values are the numbers written by SaveTutorialState as strings, which
				// Convert.ToInt32 turns back into numbers.
				var tutorInfoJsonDictionary = PlayFab.Json.JsonWrapper.DeserializeObject<PlayFab.Json.JsonObject>(dataDictionary[TUTORIAL_INFO_USER_DATA_KEY].Value);

				foreach (string key in tutorInfoJsonDictionary.Keys)
				{
					// Keys and values are cast without range checks, so a stored number outside
					// the enum is still added as an entry.
					var item = new TutorialPartInfo((TutorialType) int.Parse(key),
						(TutorialState) System.Convert.ToInt32(tutorInfoJsonDictionary[key]));
					Instance.tutorialInfoList.Add(item);
				}

				bool needSave = false;
				// If there are some new tutorials parts add them to end of list
				foreach (TutorialType tutorType in System.Enum.GetValues(typeof(TutorialType)))
				{
					// Same decimal key form as SaveTutorialState writes, so a part counts as
					// missing only when its number is absent.
					string tutorTypeString = ((int) tutorType).ToString();

					if (!tutorInfoJsonDictionary.ContainsKey(tutorTypeString))
					{
						needSave = true;
						TutorialState tutorState;
						// A part missing from the stored record defaults to Passed when the player
						// is already past its threshold. Example: at level 5 this part gets 5 >= 4
						// and is Passed; at level 3 it is NotPassed.
						if (tutorType == TutorialType.TutorialReinforcementsAndTowers)
						{
							tutorState = (PlayFabUserInfoCtrl.currentLevel >= REINFORCEMENTS_AND_TOWERS_TUTOR_LEVEL_LIMIT) ?
								TutorialState.TutorialPassed : TutorialState.TutorialNotPassed;
						}
						else if (tutorType == TutorialType.TutorialInGameTowersReinforcements ||
							tutorType == TutorialType.TutorialGameModeWaterDefenseSchematic)
						{
							tutorState = PlayFabUserInfoCtrl.currentLevel >= WATER_DEFENCE_TUTOR_LEVEL_LIMIT
								? TutorialState.TutorialPassed
								: TutorialState.TutorialNotPassed;
						}
						else if (tutorType == TutorialType.TutorialCharacterUpgrade)
						{
							// Passed here needs both level 2 or more and PlayerSpentAnyChips
							// returning false.
							tutorState = PlayFabUserInfoCtrl.currentLevel >= CHARACTER_UPGRADE_TUTOR_LEVEL_LIMIT &&
								!PlayFabUpgradeCharacteristicsCtrl.Instance.PlayerSpentAnyChips()
								? TutorialState.TutorialPassed
								: TutorialState.TutorialNotPassed;
						}
						else
						{
							// Any other part added to the enum later defaults to Passed for
							// existing records.
							tutorState = TutorialState.TutorialPassed;
						}

						Instance.tutorialInfoList.Add(new TutorialPartInfo(tutorType, tutorState));
					}
				}

				// Saves only when entries were added, so a complete record causes no server write.
				if (needSave)
				{
					SaveTutorialState();
				}
			}
			else
			{
				// Legacy migration: the first four parts are Passed and the level-gated parts
				// follow the same thresholds as the missing-part defaults.
				if (dataDictionary.ContainsKey(OLD_TUTORIAL_DATA_KEY))
				{
					Instance.tutorialInfoList.Add(new TutorialPartInfo(TutorialType.TutorialIntro,
						TutorialState.TutorialPassed));
					Instance.tutorialInfoList.Add(new TutorialPartInfo(TutorialType.TutorialCapturePointSchematic,
						TutorialState.TutorialPassed));
					Instance.tutorialInfoList.Add(new TutorialPartInfo(TutorialType.TutorialCombat,
						TutorialState.TutorialPassed));
					Instance.tutorialInfoList.Add(new TutorialPartInfo(TutorialType.TutorialAbilitiesAndWeapons,
						TutorialState.TutorialPassed));
					TutorialState tutorialState = PlayFabUserInfoCtrl.currentLevel >=
						REINFORCEMENTS_AND_TOWERS_TUTOR_LEVEL_LIMIT
						? TutorialState.TutorialPassed
						: TutorialState.TutorialNotPassed;
					Instance.tutorialInfoList.Add(new TutorialPartInfo(
						TutorialType.TutorialReinforcementsAndTowers, tutorialState));
					// Both water defence related parts share one state computed from the level 11
					// threshold.
					tutorialState = PlayFabUserInfoCtrl.currentLevel >= WATER_DEFENCE_TUTOR_LEVEL_LIMIT
						? TutorialState.TutorialPassed
						: TutorialState.TutorialNotPassed;
					Instance.tutorialInfoList.Add(new TutorialPartInfo(
						TutorialType.TutorialInGameTowersReinforcements, tutorialState));
					Instance.tutorialInfoList.Add(new TutorialPartInfo(
						TutorialType.TutorialGameModeWaterDefenseSchematic, tutorialState));
					tutorialState = PlayFabUserInfoCtrl.currentLevel >= CHARACTER_UPGRADE_TUTOR_LEVEL_LIMIT &&
									!PlayFabUpgradeCharacteristicsCtrl.Instance.PlayerSpentAnyChips()
						? TutorialState.TutorialPassed
						: TutorialState.TutorialNotPassed;
					Instance.tutorialInfoList.Add(new TutorialPartInfo(
						TutorialType.TutorialCharacterUpgrade, tutorialState));

					SaveTutorialState();
				}
				else
				{
					// New player: all eight listed parts start NotPassed and the record is saved
					// at once.
					Instance.tutorialInfoList.Add(new TutorialPartInfo(TutorialType.TutorialIntro,
						TutorialState.TutorialNotPassed));
					Instance.tutorialInfoList.Add(new TutorialPartInfo(TutorialType.TutorialCapturePointSchematic,
						TutorialState.TutorialNotPassed));
					Instance.tutorialInfoList.Add(new TutorialPartInfo(TutorialType.TutorialCombat,
						TutorialState.TutorialNotPassed));
					Instance.tutorialInfoList.Add(new TutorialPartInfo(TutorialType.TutorialAbilitiesAndWeapons,
						TutorialState.TutorialNotPassed));
					Instance.tutorialInfoList.Add(new TutorialPartInfo(
						TutorialType.TutorialReinforcementsAndTowers, TutorialState.TutorialNotPassed));
					Instance.tutorialInfoList.Add(new TutorialPartInfo(
						TutorialType.TutorialInGameTowersReinforcements, TutorialState.TutorialNotPassed));
					Instance.tutorialInfoList.Add(new TutorialPartInfo(
						TutorialType.TutorialGameModeWaterDefenseSchematic, TutorialState.TutorialNotPassed));
					Instance.tutorialInfoList.Add(new TutorialPartInfo(
						TutorialType.TutorialCharacterUpgrade, TutorialState.TutorialNotPassed));

					SaveTutorialState();
				}
			}
		}

		/// <summary>
		/// checkLevel lets a caller ask about a level other than the current one; the other start
		/// conditions still use live data.
		/// </summary>
		public static bool HasAvailableTutorialPart(int? checkLevel = null)
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return false;
			}

			if (Instance.tutorialInfoList == null || Instance.tutorialInfoList.Count == 0)
			{
				return false;
			}

			TutorialPartInfo tutorialPart = FindTutorialPartToStart(checkLevel);
			return tutorialPart != null;
		}

		public static bool IsTutorialInProgress()
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return false;
			}

			foreach (var partInfo in Instance.tutorialInfoList)
			{
				if (partInfo.inProgress)
				{
					return true;
				}
			}

			return false;
		}

		public static bool IsTutorialInProgress(TutorialType tutorialType)
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return false;
			}

			TutorialPartInfo tutorialPart = Instance.tutorialInfoList.Find(item => item.type == tutorialType);
			if (tutorialPart != null)
			{
				return tutorialPart.inProgress;
			}

			return false;
		}

		public static bool IsTutorialPartNotPassed(TutorialType tutorialType)
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return false;
			}

			TutorialPartInfo tutorialPart = Instance.tutorialInfoList.Find(item => item.type == tutorialType);
			if (tutorialPart != null)
			{
				return tutorialPart.state == TutorialState.TutorialNotPassed;
			}

			if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
			{
				Debug.LogError("Can't find tutorial part info with type " + tutorialType.ToString("G"));
			}

			return false;
		}

		public static bool IsTutorialPartAlreadyPassed(TutorialType tutorialType)
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return false;
			}

			TutorialPartInfo tutorialPart = Instance.tutorialInfoList.Find(item => item.type == tutorialType);
			if (tutorialPart != null)
			{
				return tutorialPart.state == TutorialState.TutorialPassed;
			}

			if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
			{
				Debug.LogError("Can't find tutorial part info with type " + tutorialType.ToString("G"));
			}

			return false;
		}

		/// <summary>
		/// True when the part in progress is not one of the three frontend parts, so it runs inside
		/// a scene or match.
		/// </summary>
		public static bool IsInGameTutorialInProgress()
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return false;
			}

			return IsTutorialInProgress() &&
				   !IsTutorialInProgress(TutorialType.TutorialAbilitiesAndWeapons) &&
				   !IsTutorialInProgress(TutorialType.TutorialReinforcementsAndTowers) &&
				   !IsTutorialInProgress(TutorialType.TutorialCharacterUpgrade);
		}

		/// <summary>
		/// Save tutorial info sending data to server
		/// </summary>
		private static void SaveTutorialState()
		{
			if (Instance == null)
			{
				if (!LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
				{
					Debug.LogError("Tutorial Manager isn't initialized!");
				}

				return;
			}

			// Each value is an int serialized to a string, and the whole object is serialized
			// again into one string stored under the tutorial key.
			var builder = new PlayFab.Json.JsonObject();
			foreach (var tutorInfo in Instance.tutorialInfoList)
			{
				string tutorTypeString = PlayFab.Json.JsonWrapper.SerializeObject((int) tutorInfo.type);
				builder[tutorTypeString] = PlayFab.Json.JsonWrapper.SerializeObject((int) tutorInfo.state);
			}

			Dictionary<string, string> dataDictionary = new Dictionary<string, string>
			{
				{TUTORIAL_INFO_USER_DATA_KEY, PlayFab.Json.JsonWrapper.SerializeObject(builder)}
			};

			System.Action<UpdateUserDataResult> OnSaveNewData = delegate (UpdateUserDataResult result)
			{
				Debug.Log("Tutorial info was saved successfully");
			};

			System.Action<PlayFabError> OnErrorPerformingRquest = delegate (PlayFabError error)
			{
				Debug.Log("Tutorial info was failed to save");
				PlayFabErrorCtrl.onError(error);
			};

			// The request is asynchronous; the in-memory list already holds the new states and is
			// not reverted when the save fails.
			PlayFabClientAPI.UpdateUserData(
				new UpdateUserDataRequest()
				{
					Data = dataDictionary,
					Permission = UserDataPermission.Public
				},
				OnSaveNewData,
				OnErrorPerformingRquest);
		}

		/// <summary>
		/// Here we need to get tutorial by priority
		/// </summary>
		/// <param name="levelToCheck">need to check tutorials for a specific level if it's not null</param>
		private static TutorialPartInfo FindTutorialPartToStart(int? levelToCheck = null)
		{
			// No part is offered before a character is selected.
			if (string.IsNullOrEmpty(EquipmentManager.SelectedCharacterId))
			{
				return null;
			}

			// While the chest drop info reports a drop chance, nothing starts unless the combat
			// tutorial marker is set.
			if (PlayFabChestDropCtrl.DropInfo.HasDropChance && !CombatTutorJustPassed())
			{
				return null;
			}

			// Each lookup expects its entry to exist in the list, since states are read directly
			// from the results.
			var tutorialIntro = Instance.tutorialInfoList.Find(item => item.type == TutorialType.TutorialIntro);
			var tutorialAbilities =
				Instance.tutorialInfoList.Find(item => item.type == TutorialType.TutorialAbilitiesAndWeapons);
			var tutorialCombat = Instance.tutorialInfoList.Find(item => item.type == TutorialType.TutorialCombat);
			var tutorialSchematic =
				Instance.tutorialInfoList.Find(item => item.type == TutorialType.TutorialCapturePointSchematic);
			var tutorialReinfTowers =
				Instance.tutorialInfoList.Find(item => item.type == TutorialType.TutorialReinforcementsAndTowers);
			var tutorialInGameUnitsTowers =
				Instance.tutorialInfoList.Find(item => item.type == TutorialType.TutorialInGameTowersReinforcements);
			var tutorialWaterDefSchematic =
				Instance.tutorialInfoList.Find(item =>
					item.type == TutorialType.TutorialGameModeWaterDefenseSchematic);
			var characterUpgradeTutorial =
				Instance.tutorialInfoList.Find(item => item.type == TutorialType.TutorialCharacterUpgrade);

			int playerLevel = levelToCheck != null ? (int) levelToCheck : PlayFabUserInfoCtrl.currentLevel;

			// Levels 0 to 3 check intro, then combat, then abilities, which needs level 1.
			// Example: level 2 with intro passed and combat not passed returns combat.
			if (playerLevel <= 3)
			{
				if (tutorialIntro.state == TutorialState.TutorialNotPassed)
				{
					return tutorialIntro;
				}

				if (tutorialCombat.state == TutorialState.TutorialNotPassed)
				{
					return tutorialCombat;
				}

				if (tutorialAbilities.state == TutorialState.TutorialNotPassed && playerLevel >= 1)
				{
					return tutorialAbilities;
				}
			}

			// Needs level 2 to 4, unspent chips, at least one chip and an available selected
			// character. Example: level 3 with the first three parts passed and chips unspent
			// returns this part.
			if (characterUpgradeTutorial.state == TutorialState.TutorialNotPassed &&
				playerLevel >= CHARACTER_UPGRADE_TUTOR_LEVEL_LIMIT && playerLevel <= 4 &&
				!PlayFabUpgradeCharacteristicsCtrl.Instance.PlayerSpentAnyChips() &&
				PlayFabUpgradeCharacteristicsCtrl.Instance.HasAnyChips() &&
				PlayFabCharacterCtrl.IsAvailableCharacter(EquipmentManager.SelectedCharacterId))
			{
				return characterUpgradeTutorial;
			}

			// Within levels 4 to 6 the in-game towers part comes before the frontend
			// reinforcements part, then the capture point schematic.
			if (tutorialInGameUnitsTowers.state == TutorialState.TutorialNotPassed &&
				playerLevel >= REINFORCEMENTS_AND_TOWERS_TUTOR_LEVEL_LIMIT && playerLevel <= 6)
			{
				return tutorialInGameUnitsTowers;
			}

			if (tutorialReinfTowers.state == TutorialState.TutorialNotPassed &&
				playerLevel >= REINFORCEMENTS_AND_TOWERS_TUTOR_LEVEL_LIMIT && playerLevel <= 6)
			{
				return tutorialReinfTowers;
			}

			if (tutorialSchematic.state == TutorialState.TutorialNotPassed &&
				playerLevel >= 4 && playerLevel <= 6)
			{
				return tutorialSchematic;
			}

			// The water defence part is only offered at levels 11 to 13.
			if (tutorialWaterDefSchematic.state == TutorialState.TutorialNotPassed &&
				playerLevel >= WATER_DEFENCE_TUTOR_LEVEL_LIMIT && playerLevel <= 13)
			{
				return tutorialWaterDefSchematic;
			}

			return null;
		}

		private static void StartTutorialPart(TutorialPartInfo tutorialPart)
		{
			// Setting the flag first makes IsTutorialInProgress block ProcessTutorials from
			// starting a second part.
			tutorialPart.inProgress = true;
			Instance.ShowLoadingScreen(false);
			switch (tutorialPart.type)
			{
				case TutorialType.TutorialIntro:
					Instance.Preload();
					Instance.ShowLoadingScreen(true);
					Core.Client.ScenesManager.LoadScene(Core.ScenesLoading.SceneType.TutorialDeathmatch);
					break;
				case TutorialType.TutorialCapturePointSchematic:
					Instance.ShowLoadingScreen(true);
					Core.Client.ScenesManager.LoadScene(Core.ScenesLoading.SceneType.TutorialDeathMatchSchematic);
					break;
				case TutorialType.TutorialCombat:
				{
					// When the window instance is missing or showing it throws, the combat window
					// is fetched through WindowManager instead.
					try
					{
						if (StartDeathMatchForestTutorialWindow.Instance != null)
						{
							StartDeathMatchForestTutorialWindow.Instance.ShowWindow(() =>
							{
								// Matchmaking starts only after the tutorial equipment is
								// prepared.
								EquipmentManager.PrepareTutorCombatEquipment(result =>
								{
									Core.Client.MatchmakingController.PrepareForTutorial(MatchType.DeathMatch);
									Core.Client.MatchmakingController.StartMatchmake(MatchType.DeathMatch, true);
								});
								MatchingUIController.MatchingInfoPanel.EnableDisconnectButton(false);
								MatchingUIController.SetInfoText(
									Localization.Get("lobby_searching_for_server", true), true);
								MatchingUIController.ShowMatchMakingPanel(true);
							});
						}
						else
						{
							ShowCombatTutorialWindow();
						}
					}
					catch (System.Exception e)
					{
						Debug.LogError("Error while trying show tutorial window" + e);
						ShowCombatTutorialWindow();
					}

					break;
				}
				case TutorialType.TutorialAbilitiesAndWeapons:
					GameState.OnTutorFrontend();
					Instance.tutorialSystemCtrl.ConfigureForAbilitiesAndWeaponsTutorial();
					break;
				case TutorialType.TutorialReinforcementsAndTowers:
					GameState.OnTutorFrontend();
					Instance.tutorialSystemCtrl.ConfigureForTowersAndReinforcementsTutorial();
					break;
				case TutorialType.TutorialInGameTowersReinforcements:
					// The scene loads only after the player confirms the window.
					WindowManager.GetWindow<StartCapturePointTutorialWindow>().ShowWindow(() =>
					{
						Instance.ShowLoadingScreen(true);
						Instance.Preload();
						Core.Client.ScenesManager.LoadScene(Core.ScenesLoading.SceneType.TutorialWaterDefence);
					});
					break;
				case TutorialType.TutorialGameModeWaterDefenseSchematic:
					// This part shows the loading screen and a window but loads no scene here.
					Instance.ShowLoadingScreen(true);
					WindowManager.GetWindow<StartWaterDefenceTutorialWindow>().ShowWindow();
					break;
				case TutorialType.TutorialCharacterUpgrade:
					GameState.OnTutorFrontend();
					Instance.tutorialSystemCtrl.ConfigureForCharacterUpgradeTutorial();
					break;
			}
		}

		/// <summary>
		/// Fallback path that prepares the tutorial equipment and starts the combat tutorial
		/// through the match button controller.
		/// </summary>
		private static void ShowCombatTutorialWindow()
		{
			WindowManager.GetWindow<StartDeathMatchForestTutorialWindow>().ShowWindow(() =>
				{
					EquipmentManager.PrepareTutorCombatEquipment(result =>
					{
						WindowManager.GetWindow<MatchButtonController>().StartCombatTutorial();
					});

					WindowManager.GetWindow<MatchButtonController>().PrepareForCombatTutorial();
				}
			);
		}

		/// <summary>
		/// Errors from GameState.OnLoadingScene are logged and swallowed so the following scene
		/// load still runs.
		/// </summary>
		private void Preload()
		{
			try
			{
				GameState.OnLoadingScene();
			}
			catch (System.Exception e)
			{
				Debug.LogError("Preload: " + e);
			}
		}

		private void ShowLoadingScreen(bool show)
		{
			if (loadingScreen != null)
			{
				loadingScreen.SetActive(show);
			}
		}

		/// <summary>
		/// Runs on every match state change, so the start condition follows the room's player
		/// count.
		/// </summary>
		private void OnMatchStateChanged(PhotonMatchCtrl.State state)
		{
			Instance.tutorialCanBeStarted = MatchRoomController.Room == null || MatchRoomController.Room.Players.Count <= 1;

			ProcessTutorials();
		}
	}
}
