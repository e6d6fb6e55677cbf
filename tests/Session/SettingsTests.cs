/*
 * Follows settings through program start, the settings panel and the back end. Prefs written
 * before start are applied at startup. Changes made in the panel go to prefs and to the player's
 * back-end data when the panel closes, and untouched settings are not written. User options are
 * stored for each player, so they come back when that player signs in again.
 */
using Network.Logins;
using SolleTia.BackEnd;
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
        [Fact]
        public void SettingsLoadFromPrefsAndThePanelSavesChangesToPrefsAndPlayerData()
        {
            TestWorld.Reset();
            // Written before Run so that startup has to read them: fog off and quality level 1.
            PlayerPrefs.SetInt(SettingsCtrl.FOG_ENABLED, 0);
            PlayerPrefs.SetInt(SettingsCtrl.GRAPHIC_QUALITY, 1);
            global::Start.Program.Run(60);
            Assert.False(SettingsCtrl.fogEnabled);
            Assert.Equal(1, QualitySettings.GetQualityLevel());

            var panel = TestWorld.Open<SettingsPanel>(PanelType.SettingsPanel);
            Assert.False(panel.fogToggle.isOn);
            Assert.Equal(1f, panel.graphicsQuality.value);
            panel.autoaimingToggle.isOn = false;
            // A slider value of 3.6 ends up as quality level 3 in both prefs and QualitySettings,
            // so the value is cut down to the whole number rather than rounded to 4.
            panel.graphicsQuality.value = 3.6f;
            panel.OnTapBackButton();
            FrameLoop.Run(3);

            Assert.Equal(0, PlayerPrefs.GetInt(SettingsCtrl.AUTOAIMING_ENABLED, 1));
            Assert.Equal(3, PlayerPrefs.GetInt(SettingsCtrl.GRAPHIC_QUALITY));
            Assert.Equal(3, QualitySettings.GetQualityLevel());
            GetUserDataResult data = null;
            // The back end answers on a later frame, which is why frames run before data is read.
            PlayFabClientAPI.GetUserData(new GetUserDataRequest(), result => data = result, error => { });
            FrameLoop.Run(3);
            Assert.Contains("\"UseAutoAim\":false", data.Data["Settings"].Value);
        }

        [Fact]
        public void UnchangedSettingsAreNotSavedAgain()
        {
            TestWorld.Menu();
            TestWorld.Open<SettingsPanel>(PanelType.SettingsPanel).OnTapBackButton();
            FrameLoop.Run(3);

            // Closing the panel with nothing changed writes neither the fog pref nor a "Settings"
            // entry in player data.
            Assert.False(PlayerPrefs.HasKey(SettingsCtrl.FOG_ENABLED));
            GetUserDataResult data = null;
            PlayFabClientAPI.GetUserData(new GetUserDataRequest(), result => data = result, error => { });
            FrameLoop.Run(3);
            Assert.False(data.Data.ContainsKey("Settings"));
        }

        [Fact]
        public void UserOptionsAreKeptPerPlayer()
        {
            TestWorld.Menu();
            var firstDevice = DeviceIdController.GetCurrentDeviceId();
            SettingsCtrl.SetUserOption("hint", true);
            SettingsCtrl.SetUserOption("hint1", true);
            // With "hint" and "hint1" set, the next free index for "hint" is 2; for a fresh player
            // it is 1.
            Assert.Equal(2, SettingsCtrl.GetUserMultipleOptionNextIndex("hint"));

            TestWorld.SignOut().OnNewDeviceIdLogin();
            FrameLoop.Run(3);
            Assert.False(SettingsCtrl.GetUserOption("hint"));
            Assert.Equal(1, SettingsCtrl.GetUserMultipleOptionNextIndex("hint"));

            // Signing back in with the first device id brings back both options that were set
            // under that account.
            PlayFabLoginCtrl.LoginWithDeviceId(firstDevice, (result, error, ignore) => { }, false);
            FrameLoop.Run(3);
            Assert.True(SettingsCtrl.GetUserOption("hint"));
            Assert.True(SettingsCtrl.GetUserOption("hint1"));
        }
    }
}
