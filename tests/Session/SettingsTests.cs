using Network.Logins;
using SolleTia.BackEnd;
using Game.Tests.Account;
using PlayFab;
using PlayFab.ClientModels;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Session
{
    public class SettingsTests
    {
        private static SettingsCtrl Settings(bool loadSettings)
        {
            var go = new GameObject("SettingsCtrl");
            go.SetActive(false);
            var settings = go.AddComponent<SettingsCtrl>();
            go.AddComponent<SolleTia.InGameAnalytics.GameAnalyticInitializer>();
            settings.loadSettings = loadSettings;
            go.SetActive(true);
            return settings;
        }

        private static SettingsPanel Panel()
        {
            var go = new GameObject("SettingsPanel");
            go.SetActive(false);
            var panel = go.AddComponent<SettingsPanel>();
            TestWorld.Set(panel, "signOutButton", new GameObject("SignOut"));
            panel.memorySizeLabel = TestWorld.Child<Text>(go, "Memory");
            panel.linkAccountWindowObject = new GameObject("LinkAccount");
            panel.shadowToggle = TestWorld.Child<Toggle>(go, "Shadows");
            panel.fogToggle = TestWorld.Child<Toggle>(go, "Fog");
            panel.autoaimingToggle = TestWorld.Child<Toggle>(go, "AutoAim");
            panel.graphicsQuality = TestWorld.Child<Slider>(go, "Quality");
            TestWorld.Set(panel.graphicsQuality, "m_MaxValue", (float)(QualitySettings.names.Length - 1));
            return panel;
        }

        [Fact]
        public void SettingsLoadFromPrefsAndThePanelSavesChangesToPrefsAndPlayerData()
        {
            TestWorld.Reset();
            AccountWorld.Session();
            AccountWorld.SignInGuest();
            PlayerPrefs.SetInt(SettingsCtrl.FOG_ENABLED, 0);
            PlayerPrefs.SetInt(SettingsCtrl.GRAPHIC_QUALITY, 1);
            Settings(true);
            FrameLoop.RunFrame();
            Assert.False(SettingsCtrl.fogEnabled);
            Assert.Equal(1, QualitySettings.GetQualityLevel());

            var panel = Panel();
            panel.gameObject.SetActive(true);
            Assert.False(panel.fogToggle.isOn);
            Assert.Equal(1f, panel.graphicsQuality.value);
            panel.autoaimingToggle.isOn = false;
            panel.graphicsQuality.value = 3.6f;
            panel.gameObject.SetActive(false);

            Assert.Equal(0, PlayerPrefs.GetInt(SettingsCtrl.AUTOAIMING_ENABLED, 1));
            Assert.Equal(3, PlayerPrefs.GetInt(SettingsCtrl.GRAPHIC_QUALITY));
            Assert.Equal(3, QualitySettings.GetQualityLevel());
            GetUserDataResult data = null;
            PlayFabClientAPI.GetUserData(new GetUserDataRequest(), result => data = result, error => { });
            FrameLoop.Run(10);
            Assert.Contains("\"UseAutoAim\":false", data.Data["Settings"].Value);
        }

        [Fact]
        public void UnchangedSettingsAreNotSavedAgain()
        {
            TestWorld.Reset();
            AccountWorld.Session();
            AccountWorld.SignInGuest();
            Settings(true);
            FrameLoop.RunFrame();
            var panel = Panel();
            panel.gameObject.SetActive(true);
            panel.gameObject.SetActive(false);

            Assert.False(PlayerPrefs.HasKey(SettingsCtrl.FOG_ENABLED));
            GetUserDataResult data = null;
            PlayFabClientAPI.GetUserData(new GetUserDataRequest(), result => data = result, error => { });
            FrameLoop.Run(10);
            Assert.False(data.Data.ContainsKey("Settings"));
        }

        [Fact]
        public void UserOptionsAreKeptPerPlayer()
        {
            TestWorld.Reset();
            AccountWorld.Session();
            AccountWorld.SignInGuest();
            var firstDevice = DeviceIdController.GetCurrentDeviceId();
            SettingsCtrl.SetUserOption("hint", true);
            SettingsCtrl.SetUserOption("hint1", true);
            Assert.Equal(2, SettingsCtrl.GetUserMultipleOptionNextIndex("hint"));

            AccountWorld.SignInGuest();
            Assert.False(SettingsCtrl.GetUserOption("hint"));
            Assert.Equal(1, SettingsCtrl.GetUserMultipleOptionNextIndex("hint"));

            PlayFabLoginCtrl.LoginWithDeviceId(firstDevice, (result, error, ignore) => { }, false);
            FrameLoop.Run(10);
            Assert.True(SettingsCtrl.GetUserOption("hint"));
            Assert.True(SettingsCtrl.GetUserOption("hint1"));
        }
    }
}
