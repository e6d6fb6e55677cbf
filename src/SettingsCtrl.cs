/*
 * Holds the game's global settings: six boolean toggles and the graphics quality level as static
 * state persisted to PlayerPrefs, plus per-bundle build, analytics and localization setup. Awake
 * stores the static This instance and, when loadBasicSettings is set, runs LoadBasicSettings,
 * which may seed quality defaults from device memory. Start then runs LoadSettings to read the
 * stored values into the static fields. Setters mark settingsChanged, and SaveSettings writes
 * everything back only while that flag is set, sending two options remotely as well. A separate
 * dictionary of per-user boolean options is stored as JSON and swapped when currentUserId changes.
 */
using System;
using System.Collections.Generic;
using Core.Extensions;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.InGameAnalytics;
using PlayFab.Json;
using UI.UGUI;
using UnityEngine;
using UnityEngine.Purchasing;

public class SettingsCtrl : MonoBehaviour
{
	public const int TARGET_FPS = 60;
	public const int TARGET_FPS_MOBILE = 30;
	public const string SHADOW_ENABLED = "shadowEnabled";
	public const string FOG_ENABLED = "fogEnabled";
	public const string AUTOAIMING_ENABLED = "autoaimingEnabled";
	public const string LOCATION_DETAILS_ENABLED = "locationDetailsEnabled";
	public const string SHOW_WEAPON_RANGE_ENABLED = "ShowweaponRangeEnabled";
	public const string SHOW_DAMAGE_TEXT_ENABLED = "ShowDamageTextEnabled";
	public const string GRAPHIC_QUALITY = "graphicQuality";

	public const string USER_OPTIONS = "userOpt-";
	/// <summary>
	/// Upper bound on the numeric suffix that GetUserMultipleOptionNextIndex returns.
	/// </summary>
	public const int USER_OPTIONS_MULTIPLE_OPTION_MAX_INDEX = 100;

	private GameAnalyticInitializer gameAnalyticInitializer;

	#region Properties & Variables

	public enum BuildConfiguration
	{
		DefaultBuild = 0,
		RussianBuild = 100,
		Debug = 200,
	}

	public enum LocalizationLanguage
	{
		Automatic = 0,
		English = 100,
		Russian = 200,
		Spanish = 300,
		German = 400,
		Portuguese = 500,
		French = 600,
		Japanese = 700,
		Korean = 800,
		Thai = 900,
		Turkish = 1000,
	}

	[Serializable]
	public struct BundleIdBuildSettings
	{
		public string bundleId;
		public BuildConfiguration buildConfiguration;
		public LocalizationLanguage localizationLanguage;
		public GameStatisticSettings IOSStatisticSettings;
		public GameStatisticSettings AndroidStatisticSettings;
	}

	/// <summary>
	/// The memory edges are compared with device memory in megabytes by CheckDeviceLimits, and the
	/// first entry whose edge is above it supplies the fog, shadow, detail and quality defaults.
	/// </summary>
	[Serializable]
	public struct DeviceSettingsOptions
	{
		public int androidMemoryEdge;
		public int iosMemoryEdge;
		public int graphicQuality;
		public bool fog;
		public bool shadows;
		public bool locationDetails;
	}

	[Serializable]
	public struct GameStatisticSettings
	{
		public string GameKey;
		public string SecretKey;
	}

	[Serializable]
	public struct MemoryQualityRange
	{
		public int androidMemoryLimit;
		public int iosMemoryLimit;
		public int qualityLimit;
	}

	[Serializable]
	public struct OtherStoreNotifyOptions
	{
		public string forBundleId;
		public SystemLanguage[] badLanguages;
	}

	/// <summary>
	/// These defaults hold until LoadSettings runs, and LoadSettings also treats missing keys as
	/// true.
	/// </summary>
	private static bool _shadowEnabled = true;
	private static bool _fogEnabled = true;
	private static bool _autoAimingEnabled = true;
	private static bool _locationDetailsEnabled = true;
	private static bool _showWeaponRange = true;
	private static bool _showDamageText = true;

	protected static BuildConfiguration _buildConfiguration = BuildConfiguration.DefaultBuild;

	/// <summary>
	/// Set by any setter that actually changes a value; SaveSettings returns early while it is
	/// false and clears it after writing.
	/// </summary>
	private static bool settingsChanged = false;

	#endregion

	/// <summary>
	/// Assigning the current value returns early and leaves settingsChanged alone; every toggle
	/// below uses the same pattern.
	/// </summary>
	public static bool shadowEnabled
	{
		get { return _shadowEnabled; }
		set
		{
			if (_shadowEnabled == value)
			{
				return;
			}

			_shadowEnabled = value;
			settingsChanged = true;
		}
	}

	public static bool fogEnabled
	{
		get { return _fogEnabled; }
		set
		{
			if (_fogEnabled == value)
			{
				return;
			}

			_fogEnabled = value;
			settingsChanged = true;
		}
	}

	public static bool autoAimingEnabled
	{
		get { return _autoAimingEnabled; }
		set
		{
			if (_autoAimingEnabled == value)
			{
				return;
			}
			_autoAimingEnabled = value;
			settingsChanged = true;
		}
	}

	public static bool locationDetailsEnabled
	{
		get { return _locationDetailsEnabled; }
		set
		{
			if (_locationDetailsEnabled == value)
			{
				return;
			}

			_locationDetailsEnabled = value;
			settingsChanged = true;
		}
	}

	public static bool showWeaponRange
	{
		get { return _showWeaponRange; }
		set
		{
			if (_showWeaponRange == value)
			{
				return;
			}

			_showWeaponRange = value;
			settingsChanged = true;
		}
	}

	public static bool showDamageText
	{
		get { return _showDamageText; }
		set
		{
			if (_showDamageText == value)
			{
				return;
			}

			_showDamageText = value;
			settingsChanged = true;
		}
	}

	/// <summary>
	/// Holds the requested level, which can differ from the active one until LoadSettings or
	/// SaveSettings applies it.
	/// </summary>
	private static int _graphicQuality;

	/// <summary>
	/// The getter reports the level Unity is using, not _graphicQuality: after setting 2 while
	/// level 4 is active it still returns 4 until SaveSettings calls SetQualityLevel(2).
	/// </summary>
	public static int graphicQuality
	{
		get { return QualitySettings.GetQualityLevel(); }
		set
		{
			if (QualitySettings.GetQualityLevel() == value)
			{
				return;
			}

			_graphicQuality = value;
			settingsChanged = true;
		}
	}

	protected static SettingsCtrl This;
	public bool loadSettings;
	public bool loadBasicSettings;
	public BundleIdBuildSettings[] buildSettings;
	public string checkedMemoryLimitVersion;

	/// <summary>
	/// CheckDeviceLimits takes the first entry whose memory edge is above the device's memory, so
	/// entries must run from the smallest edge upward.
	/// </summary>
	[Header("from low to hight!")]
	public DeviceSettingsOptions[] deviceSettingsOptions;
	public StackTraceLogType logType;
	public OtherStoreNotifyOptions[] notifyOptions;
	protected static OtherStoreNotifyOptions[] _notifyOptions;

	protected static LocalizationLanguage currentLocale;

	private void Awake()
	{
		InitializeVariables();
		// This must be set before LoadBasicSettings, because GetBuildSettings and
		// CheckDeviceLimits read it, and InitializeVariables must run first because
		// LoadBasicSettings calls the analytics initializer.
		This = this;

		GameAnalyticsSDK.Events.GA_Debug.SetWarningMessageEnabled(isActive: false);

		if (loadBasicSettings)
		{
			LoadBasicSettings();
		}

		// Copied to a static field so GetOtherStoreNotifyOptions can return it without an
		// instance.
		_notifyOptions = notifyOptions;

	}

	private void Start()
	{
		if (loadSettings)
		{
			LoadSettings();
		}
	}

	private void InitializeVariables()
	{
		this.gameAnalyticInitializer = GetComponent<GameAnalyticInitializer>();
		if (!gameAnalyticInitializer)
		{
			Debug.LogError("Not find gameAnalyticInitializer");
		}
	}

	/// <summary>
	/// Matches the app identifier against each bundleId ignoring case, and falls back to the first
	/// entry when none match, so buildSettings needs at least one element.
	/// </summary>
	private static BundleIdBuildSettings GetBuildSettings()
	{
		var bundleId = Application.identifier;

		for (int i = 0; i < This.buildSettings.Length; i++)
		{
			if (This.buildSettings[i].bundleId.ToLower() == bundleId.ToLower())
			{
				return This.buildSettings[i];
			}
		}

		return This.buildSettings[0];
	}

	private void ConfigureLocalization()
	{
		var bundleIdBuildSettings = GetBuildSettings();
		// Keeps the configured value, Automatic included, so GetCurrentLocalizationLanguage can
		// resolve it later from the system language.
		currentLocale = bundleIdBuildSettings.localizationLanguage;
		switch (bundleIdBuildSettings.localizationLanguage)
		{
			case LocalizationLanguage.English:
				Localization.language = "ENGLISH";
				break;
			case LocalizationLanguage.Russian:
				Localization.language = "RUSSIAN";
				break;
			case LocalizationLanguage.Spanish:
				Localization.language = "SPANISH";
				break;
			case LocalizationLanguage.German:
				Localization.language = "DEUTSCH";
				break;
			case LocalizationLanguage.Portuguese:
				Localization.language = "PORTUGUESE";
				break;
			case LocalizationLanguage.French:
				Localization.language = "FR";
				break;
			case LocalizationLanguage.Japanese:
				Localization.language = "JA";
				break;
			case LocalizationLanguage.Korean:
				Localization.language = "KO";
				break;
			case LocalizationLanguage.Thai:
				Localization.language = "TH";
				break;
			case LocalizationLanguage.Turkish:
				Localization.language = "TR";
				break;
			case LocalizationLanguage.Automatic:
				this.SetAutomaticallyLocale();
				break;
		}
	}

	/// <summary>
	/// Only the five long-form names map to culture codes; the short ones such as FR or JA, and any
	/// other value, fall back to en-US.
	/// </summary>
	public static string GetLocaleNameFromCurrentSettings()
	{
		string locale;
		switch (Localization.language)
		{
			case "ENGLISH": locale = "en-US";
				break;
			case "RUSSIAN": locale = "ru-RU";
				break;
			case "SPANISH": locale = "es-ES";
				break;
			case "DEUTSCH": locale = "de-DE";
				break;
			case "PORTUGUESE": locale = "pt-PT";
				break;
			default: locale = "en-US";
				break;
		}

		return locale;
	}

	private void SetAutomaticallyLocale()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.English:
				Localization.language = "ENGLISH";
				break;
			case SystemLanguage.Russian:
				Localization.language = "RUSSIAN";
				break;
			case SystemLanguage.Spanish:
				Localization.language = "SPANISH";
				break;
			case SystemLanguage.German:
				Localization.language = "DEUTSCH";
				break;
			case SystemLanguage.Portuguese:
				Localization.language = "PORTUGUESE";
				break;
			case SystemLanguage.French:
				Localization.language = "FR";
				break;
			case SystemLanguage.Japanese:
				Localization.language = "JA";
				break;
			case SystemLanguage.Korean:
				Localization.language = "KO";
				break;
			case SystemLanguage.Thai:
				Localization.language = "TH";
				break;
			case SystemLanguage.Turkish:
				Localization.language = "TR";
				break;
			default:
				Localization.language = "ENGLISH";
				break;
		}
	}


	public static LocalizationLanguage GetCurrentLocalizationLanguage()
	{
		// Automatic resolves to Russian for a Russian system and to English for every other, so a
		// German system yields English here while SetAutomaticallyLocale picks DEUTSCH.
		if (currentLocale == LocalizationLanguage.Automatic)
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.English:
					return LocalizationLanguage.English;
				case SystemLanguage.Russian:
					return LocalizationLanguage.Russian;
				default:
					return LocalizationLanguage.English;
			}
		}

		return currentLocale;
	}

	protected void LoadBasicSettings()
	{
		// Runs first so the memory-based defaults it writes to PlayerPrefs are in place before
		// LoadSettings reads them in Start.
		CheckDeviceLimits();

		var bundleIdBuildSettings = GetBuildSettings();
		gameAnalyticInitializer.UpdateGoGameAnalyticData(bundleIdBuildSettings);
		_buildConfiguration = bundleIdBuildSettings.buildConfiguration;

		// Keeps the screen awake, turns off stack traces in logs and applies the mobile frame-rate
		// target whatever the platform.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.stackTraceLogType = StackTraceLogType.None;
		Application.targetFrameRate = TARGET_FPS_MOBILE;

		ConfigureLocalization();
	}

	public void LoadSettings()
	{
		// Booleans are stored as ints, and a missing key defaults to 1, meaning enabled.
		_shadowEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(SHADOW_ENABLED, 1));
		_fogEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(FOG_ENABLED, 1));
		_autoAimingEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(AUTOAIMING_ENABLED, 1));
		_locationDetailsEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(LOCATION_DETAILS_ENABLED, 1));
		_showWeaponRange = Convert.ToBoolean(PlayerPrefs.GetInt(SHOW_WEAPON_RANGE_ENABLED, 1));
		_showDamageText = Convert.ToBoolean(PlayerPrefs.GetInt(SHOW_DAMAGE_TEXT_ENABLED, 1));
		// With no stored value the default is the second-highest quality level; with six quality
		// names that is index 4.
		_graphicQuality = PlayerPrefs.GetInt(GRAPHIC_QUALITY, QualitySettings.names.Length - 2);

		// The stored level is applied only when it differs from the active one, and the true
		// argument lets Unity apply expensive changes such as anti-aliasing.
		if (_graphicQuality != graphicQuality)
		{
			QualitySettings.SetQualityLevel(_graphicQuality, true);
		}
	}

	private void CheckDeviceLimits()
	{
		bool isMobile = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer);
		// Runs once per memory-check key: the key is written before measuring, so only a new
		// checkedMemoryLimitVersion string triggers another check, and non-mobile platforms skip
		// it.
		if (isMobile && !PlayerPrefs.HasKey(This.checkedMemoryLimitVersion))
		{
			PlayerPrefs.SetInt(checkedMemoryLimitVersion, 1);

			var totalMemoryMb = Network.Logins.DeviceHelper.GetDeviceMemory();
			// A zero or negative reading leaves the defaults alone. With edges 1024, 2048 and 3072
			// and an 1800 MB device, the 2048 entry is the first above it and its options are
			// written; a device at or above every edge gets no change.
			if (totalMemoryMb > 0)
			{
				bool isIos = Application.platform == RuntimePlatform.IPhonePlayer;

				foreach (var settings in deviceSettingsOptions)
				{
					var check = isIos ? settings.iosMemoryEdge : settings.androidMemoryEdge;

					if (totalMemoryMb < check)
					{
						PlayerPrefs.SetInt(GRAPHIC_QUALITY, settings.graphicQuality);
						PlayerPrefs.SetInt(FOG_ENABLED, settings.fog ? 1 : 0);
						PlayerPrefs.SetInt(SHADOW_ENABLED, settings.shadows ? 1 : 0);
						PlayerPrefs.SetInt(LOCATION_DETAILS_ENABLED, settings.locationDetails ? 1 : 0);
						PlayerPrefs.Save();
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Once any setter has flagged a change, every value is written, not just the changed ones.
	/// </summary>
	public static void SaveSettings()
	{
		if (!settingsChanged)
		{
			return;
		}

		PlayerPrefs.SetInt(SHADOW_ENABLED, shadowEnabled ? 1 : 0);
		PlayerPrefs.SetInt(FOG_ENABLED, fogEnabled ? 1 : 0);
		PlayerPrefs.SetInt(AUTOAIMING_ENABLED, autoAimingEnabled ? 1 : 0);
		PlayerPrefs.SetInt(LOCATION_DETAILS_ENABLED, locationDetailsEnabled ? 1 : 0);
		PlayerPrefs.SetInt(SHOW_WEAPON_RANGE_ENABLED, SettingsCtrl.showWeaponRange ? 1 : 0);
		PlayerPrefs.SetInt(SHOW_DAMAGE_TEXT_ENABLED, SettingsCtrl.showDamageText ? 1 : 0);
		PlayerPrefs.SetInt(GRAPHIC_QUALITY, _graphicQuality);

		PlayerPrefs.Save();
		settingsChanged = false;

		// The requested quality is applied only after saving, so an assignment to graphicQuality
		// takes effect here or in LoadSettings.
		if (_graphicQuality != graphicQuality)
		{
			QualitySettings.SetQualityLevel(_graphicQuality, true);
		}

		// Only the damage-text and auto-aim options are sent to the remote player settings; the
		// rest stay local.
		var settings = new Core.PlayFab.Structures.UserSettingsData()
		{
			ReceiveHealthChange = SettingsCtrl.showDamageText,
			UseAutoAim = autoAimingEnabled
		};
		PlayFabUserInfoCtrl.SavePlayerSettings(settings);
	}

	public static BuildConfiguration CurrentBuildConfiguration()
	{
		return SettingsCtrl._buildConfiguration;
	}

	/// <summary>
	/// A new id first saves the options under the old id and then loads those of the new one, so
	/// the dictionary follows the current user; assigning the same id does nothing.
	/// </summary>
	public static string currentUserId
	{
		get { return _currentUserId; }
		set
		{
			if (_currentUserId == value)
			{
				return;
			}
			SaveUserOptions();
			_currentUserId = value;
			LoadUserOptions();
		}
	}

	private static string _currentUserId = string.Empty;
	protected static Dictionary<string, bool> userOptions = new Dictionary<string, bool>();

	public static bool GetUserOption(string key)
	{
		if (userOptions.ContainsKey(key))
		{
			return userOptions[key];
		}

		return false;
	}

	/// <summary>
	/// Returns the first index from 1 whose key plus index is absent, capped at the maximum. With
	/// tip1 and tip2 stored, key tip gives 3; if 1 through 99 all exist it returns 100.
	/// </summary>
	public static int GetUserMultipleOptionNextIndex(string key)
	{
		int i = 1;
		for (; userOptions.ContainsKey(key + i) && i < USER_OPTIONS_MULTIPLE_OPTION_MAX_INDEX; i++)
		{
		}

		return i;
	}

	/// <summary>
	/// An unchanged value skips the save, while a new key is always added and saved.
	/// </summary>
	public static void SetUserOption(string key, bool value)
	{
		if (userOptions.ContainsKey(key) && userOptions[key] == value)
		{
			return;
		}

		userOptions[key] = value;
		SaveUserOptions();
	}

	protected static void LoadUserOptions()
	{
		// An empty or missing entry clears the options so the previous user's values do not
		// linger; otherwise the whole dictionary is replaced by the deserialized one.
		string rawData = PlayerPrefs.GetString("USER_OPTIONS" + _currentUserId, string.Empty);
		if (string.IsNullOrEmpty(rawData))
		{
			userOptions.Clear();
			return;
		}

		userOptions = JsonWrapper.DeserializeObject<Dictionary<string, bool>>(rawData);
	}

	protected static void SaveUserOptions()
	{
		// Without a user id nothing is persisted, so options set in that state stay only in memory
		// until currentUserId loads a user's options over them.
		if (string.IsNullOrEmpty(_currentUserId))
		{
			return;
		}

		string rawData = JsonWrapper.SerializeObject(userOptions);
		PlayerPrefs.SetString("USER_OPTIONS" + _currentUserId, rawData);
		PlayerPrefs.Save();
	}


	public static OtherStoreNotifyOptions[] GetOtherStoreNotifyOptions()
	{
		return _notifyOptions;
	}
}
