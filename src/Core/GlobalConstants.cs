/*
 * Gathers the game's shared constants into nested classes grouped by area: layer indices,
 * matchmaking keys and timings, character ids, keys for parsing in-game user info, rank, loading
 * and scene names, localization keys, analytics event names, preference keys and shader names.
 * Most members are const, so their values are compiled into every assembly that uses them. The
 * character list and the two character strings are static fields instead and are read at run time.
 * The class has no methods, so its values matter only through the code that compares against them
 * or looks them up.
 */
namespace Core
{
	public static class GlobalConstants
	{
		public const string CasterProcessinId = "999";

		public const string TargetProcessingId = "998";

		/// <summary>
		/// Refers to UNIT_GHOST, so it is 11 and follows that constant if it changes; as a const,
		/// it is fixed at compile time.
		/// </summary>
		public const int GHOST_LAYER_INDEX = GameObjectLayers.UNIT_GHOST;

		public const int TargetFrameRate = 30;

		/// <summary>
		/// Unity layer indices, valid from 0 to 31. 0, 1, 2, 4 and 5 match Unity's built-in
		/// Default, TransparentFX, Ignore Raycast, Water and UI layers, and the rest are user
		/// layers.
		/// </summary>
		public class GameObjectLayers
		{
			public const int DEFAULT = 0;
			public const int TRANSPARENT_FX = 1;
			public const int IGNORE_RAYCAST = 2;
			public const int WATER = 4;
			public const int UI = 5;
			public const int PROJECTILE = 8;
			public const int UNIT = 9;
			public const int HELPERS = 10;
			public const int UNIT_GHOST = 11;
			public const int SHADOW = 23;
			public const int SHADOW_RECEIVER = 24;
		}

		/// <summary>
		/// Mixes string keys with float timing values. The floats carry no unit here, so check the
		/// code that reads them before changing any.
		/// </summary>
		public class Matchmake
		{
			public const string AllRangTag = "ART";
			public const string GameStartedTagKey = "IsGameStarted";
			public const string ServerStatusKey = "ServerStatus";
			public const string ServerVersionKey = "ServerVersion";
			public const string ServerGameModeKey = "ServerGameMode";
			public const string ServerRatingRange = "ServerRatingRange";
			public const string StartDate = "ServerStartDate";
			public const float CachedServersDelay = 4f;
			public const string CohortIndex = "CohortIndex";
			public const string RankTag = "RankTag";
			public const string LevelTag = "LevelIndex";
			public const string OnlyPartyTagKey = "OnlyParty";
			public const string RandomMatchType = "Random";
			public const string ServerGameStartTime = "ServerGameStartTime";
			public const string GameServersRegion = "GameServersRegion";
			public const float HeartbeatDelay = 60f;
			public const float ServerSearchDelay = 2.5f;
			public const float LimitStartServerTime = 60f;
			public const string PlayfabGameMode = "All";
			public const string CloseConnectionKey = "CloseConnection";
			public const string ClosePartyKey = "CloseParty";
			public const string NecessaryRecconectValue = "NeedToRecconect";
		}

		public class GameInfoDataContainer
		{
			public const string UsersTag = "Users";
		}

		/// <summary>
		/// A separate set of layer indices from GameObjectLayers. Both object names are the string
		/// "Player", so a name alone does not tell the local player from a remote one.
		/// </summary>
		public static class Player
		{
			public const int RemotePlayerLayer = 13;
			public const int PlayerLayer = 10;
			public const int GhostLayer = 30;
			public const string PlayerObjectName = "Player";
			public const string RemotePlayerObjectName = "Player";
			public const float SyncDelayTime = 0.05f;
		}

		public class Characters
		{
			/// <summary>
			/// A public static field rather than a constant, so any code can change the list's
			/// contents or replace the list at run time.
			/// </summary>
			public static System.Collections.Generic.List<string> NotPremiumCharactersIds = new System.Collections.Generic.List<string>()
			{
				"Character-Bear",
				"Character-Hedgehog",
				"Character-Armorer",
				"Character-Scout",
				"Character-Raccoon",
				"Character-Skunk",
				"Character-Tank"
			};
			/// <summary>
			/// Also static and not const, so they can be reassigned. CHARACTER_BEAR holds the same
			/// id as the first entry of the list above.
			/// </summary>
			public static string CHARACTER_BEAR = "Character-Bear";
			public static string CHARACTER_HOG = "Character-Hog";
		}

		/// <summary>
		/// Several values repeat across groups: "Damage" appears for upgrades and guns, and
		/// "Towers" and "Reinforcements" for upgrades and equipment. These keys are therefore
		/// distinct only within their own group.
		/// </summary>
		public class InGameUserInfoParser
		{
			public const string UpgradesDamage = "Damage";
			public const string UpgradesSpeed = "Speed";
			public const string UpgradesLife = "Life";
			public const string UpgradesReinforcements = "Reinforcements";
			public const string UpgradesTowers = "Towers";
			public const string UpgradesUltimate = "Ultimate";
			public const string UpgradesPassive = "Passive";
			public const string UpgradesCooldown = "Cooldown";
			public const string UpgradesRage = "Rage";

			public const string GunModelId = "GunId";
			public const string GunModelDamage = "Damage";
			public const string GunModelClipSize = "ClipSize";
			public const string GunModelReloadTime = "ReloadTime";
			public const string GunModelPrototype = "Prototype";
			public const string GunModelPerks = "Perks";

			public const string EquipmentModelTowers = "Towers";
			public const string EquipmentModelAbilities = "Abilities";
			public const string EquipmentModelGuns = "Guns";
			public const string EquipmentModelReinforcements = "Reinforcements";
			public const string EquipmentModelConsumables = "Consumables";
			public const string EquipmentModelClothes = "Clothes";

			public const string PlayerModelUniqueId = "UniqueId";
			public const string PlayerModelRank = "PlayerRank";
			public const string PlayerModelUserName = "UserName";
			public const string PlayerModelSelectedCharacter = "SelectedCharacter";
			public const string PlayerModelEquipment = "PlayerEquipment";
			public const string PlayerModelUpgrades = "PlayerUpgrades";
			public const string PlayerModelTeam = "Team";
		}

		public static class FogOfWar
		{
			public const int FogOfWarMaskLayer = 17;
		}

		public static class FogOfWarFaderConstants
		{
			public const float MAX_TRANSPARENT_VALUE = 1f;
			public const float MIN_TRANSPARENT_VALUE = 0f;
			public const float FLOW_COMPARE_DELTA = 0.01f;
		}

		/// <summary>
		/// Each value equals the matching Upgrades key in InGameUserInfoParser, so the two sets
		/// compare equal member for member.
		/// </summary>
		public static class UpgradesCharacteristics
		{
			public const string DAMAGE = "Damage";
			public const string SPEED = "Speed";
			public const string LIFE = "Life";
			public const string ULTIMATE = "Ultimate";
			public const string RAGE = "Rage";
		}

		public class RankSystem
		{
			/// <summary>
			/// RankDivider aside, ThreeStarsRank and ThreeStars both hold 3 but sit in different
			/// roles, so check which one a caller reads.
			/// </summary>
			public const int RankDivider = 1000;
			public const int ThreeStarsRank = 3;
			public const int FourStarsRank = 10;
			public const int FifthStarsRank = 15;
			public const int TwoStars = 2;
			public const int ThreeStars = 3;
			public const int FourStars = 4;
			public const int FiveStars = 5;
		}

		public class KickedEvents
		{
			public const int WaitingForLeaveGameResponceTime = 2;
			public const int WaitingForLeaveGameResponceTimeOnFinishBoard = 1;

			public const string LeaveToMenuCoroutineName = "LeaveToMenuCoroutine";
		}

		public class GunVisuals
		{
			public const int MaxStarsCount = 4;
			public const int StarMultiplyValue = 2;
			public const float StarValueCoefficient = 1.08f;
			public const float StarIncreaseValue = 0.1f;
		}

		public class PlayFabError
		{
			public const float PlayFabErrorDelay = 1f;
		}

		/// <summary>
		/// Both unload steps share the progress value 0.3. WaterDefenceTutorialScene holds the same
		/// scene name as ScenesNames.TutorialSceneName, so renaming that scene means changing both.
		/// </summary>
		public class LoadingController
		{
			public const float StartLoadingProgress = 0.1f;
			public const float YieldLoadingProgress = 0.2f;
			public const float UnloadAtlasesLoadingProgress = 0.3f;
			public const float UnloadUnusedResourcesLoadingProgress = 0.3f;
			public const float AsyncLoadDivideOffset = 0.55f;

			public const string LoadSceneInternalKey = "LoadSceneInternal";
			public const string UnloadNGUIAtlasesKey = "UnloadNGUIAtlasses";
			public const string UnloadUGUIAtlasesKey = "UnloadUGUIAtlasses";
			public const string UnloadUnusedResourcesKey = "UnloadUnusedResources";
			public const string MainMenuScene = "frontend";
			public const string DeathMatchScene = "DeathMatch";
			public const string CapturePointsScene = "CapturePoints";
			public const string WaterDefenceScene = "WaterDefence";
			public const string PreloadingScene = "Preloading_scene";
			public const string DeathMatchTutorialScene = "Tutorial_DeathMatch";
			public const string SchematicTutorialDeathMatchScene = "tutor_schematic_CP";
			public const string WaterDefenceTutorialScene = "Tutorial_01v2";
			public const string SchematicWaterDefenceTutorialScene = "tutor_schematic";
		}

		public static class Localization
		{
			public const string ShortDay = "common_days_short";
			public const string ShortHour = "common_hour";

			public const string SMALL_DAYS = "common_days_small";
			public const string SMALL_HOURS = "common_hour_small";
			public const string SMALL_MINUTES = "common_minute_small";
			public const string SMALL_SECONDS = "common_second_small";
		}

		public static class ScenesNames
		{
			public const string TutorialSceneName = "Tutorial_01v2";
		}

		public static class Tower
		{
			public const int MaxIdCount = 10000;
			public const float PendingRequestTimeToLive = 3f;
		}

		public class GunItem
		{
			public const float CompareDelta = 0.01f;
		}

		public static class Metrica
		{
			public static class EventName
			{
				public const string FIRST_LAUNCH = "first_launch";
				public const string HARD_CURRENCY = "hard_currency";
				public const string SOFT_CURRENCY = "soft_currency";
				public const string SHOW_HERO_SELECTION = "show_hero_selection";
				public const string START_HERO_SELECTION = "start_hero_selection";
				public const string FIRST_HERO_SELECTION = "first_hero_selection";
				public const string SKIP_TUTORIAL = "skip_tutorial_button";
				public const string TUTORIAL = "tutorial";
				public const string LEVEL_UP = "level_up";
				/// <summary>
				/// BATTLE_FINISH and PLAYER_BATTLE_FINISH hold the same string, so events sent
				/// under either constant arrive under one name.
				/// </summary>
				public const string BATTLE_FINISH = "player_battle_finish";
				public const string MATCHMAKING = "matchmaking";
				public const string OPEN_CHEST = "open_chest";
				public const string SHOP_ENTER = "shop_enter";
				public const string VIDEO_ADS_WATCH = "video_ads_watch";
				public const string PLAYER_BATTLE_START = "player_battle_start";
				public const string PERK_INSTALL = "perk_install";
				public const string CHANGE_NAME = "nick_change";
				public const string RATE_US = "rate_us";
				public const string SOCIAL_CONNECT = "social_connect";
				public const string OFFER = "offer";
				public const string PLAY_GAMES = "play_games_connect";
				public const string BATTLE_PERFORMANCE = "battle_performance";
				public const string HERO_SPAWN = "hero_spawn";
				public const string PLAYER_BATTLE_FINISH = "player_battle_finish";
				public const string QUEST_ACTION = "quest_action";
				public const string WORKSHOP_LEVEL_UP = "workshop_level_up";
				public const string WORKSHOP_CRAFT_START = "workshop_craft_start";
				public const string WORKSHOP_SKIP = "workshop_skip";
				public const string WORKSHOP_CRAFT_FINISH = "workshop_craft_finish";
				public const string WORKSHOP_TUTORIAL = "workshop_tutorial";
				public const string BUTTON_CLICK_BATTLE = "button_click_battle";
				public const string UPGRADE_HERO = "upgrade_hero";
				public const string UPGRADE_EQUIP = "upgrade_equip";

				public const string INSTALLATION = "installation";
				public const string TRANSACTION = "transaction";
			}

			/// <summary>
			/// Values are paths joined with "/", the same character as CATEGORY_SEPARATOR below.
			/// </summary>
			public static class CurrencyItem
			{
				public const string CALIBRATE = "Calibrate/Base";
				public const string UPGRADE = "Calibrate/Upgrade";
				public const string ALLUPGRADE = "Upgrade";
				public const string BATTLE = "Battle/Reward";
				public const string CHEST = "Open/Chest";

				public const string BUY = "Buy";
				public const string BUY_CHEST = "Buy/Chest";

				public const string TIMER = "Skip/Timer";
				public const string TIMER_CHEST = "Skip/Timer/Chest";

				public const string UNLOCK_ITEM = "Unlock";

				public const string ADS = "Freebie/Ads";
				public const string DAILY = "Freebie/Daily";
				public const string PROFILE = "Profile";
			}

			public const string CATEGORY_SEPARATOR = "/";
		}

		public static class BuildableAreasController
		{
			public const float RaycastMaxDistance = 100f;
		}

		public static class FireController
		{
			public const string RageAwardMult = "rageMult";
			public const string MagazinBulletsUnlimCount = "unlim";
		}

		/// <summary>
		/// Per-mode team caps: only the capture mode allows 4, and the others allow 3.
		/// </summary>
		public class GameModes
		{
			public const int MaxUsersInOneTeamForRandomGameMode = 3;
			public const int MaxUsersInOneTeamForDeathMatchForestGameMode = 3;
			public const int MaxUsersInOneTeamForCapturedGameMode = 4;
			public const int MaxUsersInOneTeamForWaterDefenseGameMode = 3;
		}

		/// <summary>
		/// Single-bit flags that can be combined into one byte mask. For example, MoneyInfo |
		/// KillsInfo is 10, and the six flags use bits 0 to 5, leaving two bits free.
		/// </summary>
		public class UserDataSerializationType
		{
			public const byte AllPlayersInfo = 1;
			public const byte MoneyInfo = 2;
			public const byte AssistsInfo = 4;
			public const byte KillsInfo = 8;
			public const byte DeathInfo = 16;
			public const byte LimitiveItemsInfo = 32;
		}

		public class Recconect
		{
			public const string RECONNECT_COROUTINE_NAME = "ReconnectCoroutine";
		}

		public class RatingHelper
		{
			public const string MMRStatistics = "MMRstat";
		}

		public class StartGameData
		{
			public const float StartGameDelay = 5f;
		}

		public static class Boss
		{
			/// <summary>
			/// 31 is the highest layer index Unity allows.
			/// </summary>
			public const int BossLayer = 31;
		}

		public class Configs
		{
			public const string DefaultGameModeName = "GameModeContainer";
			public const string GameModeMenu = "Configs/Create GameModeContainer";
			public const int GameModeOrder = 1;
		}

		public static class Prefs
		{
			public const string PlayFabIdKey = "PlayFabId";
			/// <summary>
			/// A verbatim string, so the backslash is a literal path separator. The path has no
			/// root and resolves against the working directory.
			/// </summary>
			public const string PrefsFileName = @"GameConfigs\PrefsRevision.txt";
			public const string PrefsConfigTitle = "PlayFabIdPrefs:";
			public const string LastServerLobbyId = "LastServerLobbyId";

			public const string PLAYER_PREFS_SEASON_INFO_KEY = "SeasonRewardsInfo";
			public const string CountShowRateUs = "CountShowRateUs";

			public const string BlockDataShowRateUs = "BlockDataShowRateUs";

			public const string BuildVersionRateUs = "BuildVersionRateUs";
			public const string ShowInCurrentBuild = "ShowInCurrentBuild";
			public const string BlockDataInYearRateUs = "BlockDataInYearRateUs";

			public const string DEVICE_ID = "deviceId";
			public const string DEVICE_ID_LAST_NAME = "devIdName";
			public const string PURCHASE_TICKETS = "PurchaseTickets";
		}

		public static class Animation
		{
			public const float MinimalMovementSpeed = 0.01f;
		}

		public class CastSkillConstants
		{
			public const string BuyReinforcementSkillId = "BuyReinforcement";
			public const string BuyTowerSkillId = "BuyTower";
		}

		public class Skills
		{
			public const string AdditionalContextForCreateObjectSkill = "ASC";
			public const string ReinforcementsWay = "ReinWay";
		}

		public static class Layers
		{
			public const string ShadowReceiver = "ShadowReceiver";
		}

		/// <summary>
		/// Shader names in Unity's slash-separated form. The Mobile entries name Unity's built-in
		/// mobile shaders; the Custom entries are not built-in.
		/// </summary>
		public static class Shaders
		{
			public const string SHADER_PATH_ADDITIVE_GERALDIC_COLOR = "Custom/HSB_HSV_Colorpicker_Transparent";
			public const string SHADER_PATH_TRANSPARENT = "Custom/TransparentColored";
			public const string SHADER_PATH_ADDITIVE_COLOR = "Custom/VertexFlowingColoredEffect";
			public const string SHADER_PATH_GERALDIC = "Custom/HSB_HSV_Colorpicker";
			public const string SHADER_AWAILABLE_FOR_FOG_DIFFUSE = "Mobile/Diffuse";
			public const string SHADER_AWAILABLE_FOR_FOG_ALPHA_BLEND = "Mobile/Particles/Alpha Blended";
			public const string SHADER_AWAILABLE_FOR_FOG_BLEND = "Mobile/Mesh/Blend+Lighting";
			public const string SHADER_AWAILABLE_FOR_FOG_UNLIGHT = "Mobile/Unlit (Supports Lightmap)";
		}
	}
}
