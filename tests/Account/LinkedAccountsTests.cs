/*
 * Tests linking and unlinking login methods on the player's account, plus the guest sign-out flow.
 * Call wraps any controller method that takes a PlayFabCtrl.CallBackWithError. It runs three
 * frames and returns the reported result, or null if no answer came in that time. The tests cover:
 * relinking the device, which gives a new device id that alone signs in again; the warning shown
 * when a guest logs out; a Google link refused while Play Games is not signed in; and a
 * name-and-password account that ends guest status once a password mismatch has been caught.
 */
using System.Linq;
using Network.Logins;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Account
{
    public class LinkedAccountsTests
    {
        /// <summary>
        /// A null return means the callback never ran within three frames; Assert.True and
        /// Assert.False both fail on null, so a silent call fails the test.
        /// </summary>
        private static bool? Call(System.Action<PlayFabCtrl.CallBackWithError> action)
        {
            bool? answer = null;
            action((result, error, ignore) => answer = result);
            FrameLoop.Run(3);
            return answer;
        }

        [Fact]
        public void DeviceIsUnlinkedAndLinkedAgainThenThePlayerLogsOut()
        {
            TestWorld.Menu();
            var playerId = PlayFabCtrl.PlayFabId;
            var oldDeviceId = DeviceIdController.GetCurrentDeviceId();

            // Unlinking the device account also clears the stored device id.
            Assert.True(Call(cb => PlayFabAccountCtrl.UnlinkAccount(LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount, cb)));
            Assert.False(DeviceIdController.HasCurrentDeviceId());

            // Linking again creates a device id different from the old one.
            Assert.True(Call(cb => PlayFabAccountCtrl.LinkAccount(LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount, cb)));
            var newDeviceId = DeviceIdController.GetCurrentDeviceId();
            Assert.NotEqual(oldDeviceId, newDeviceId);

            // Signing out empties the player id and drops the cached account info.
            TestWorld.SignOut();
            Assert.Equal(string.Empty, PlayFabCtrl.PlayFabId);
            Assert.Null(PlayFabAccountCtrl.accountInfo);

            // The old device id no longer reaches the account; the new one returns the same
            // player.
            Assert.False(Call(cb => PlayFabLoginCtrl.LoginWithDeviceId(oldDeviceId, cb, false)));
            Assert.True(Call(cb => PlayFabLoginCtrl.LoginWithDeviceId(newDeviceId, cb, false)));
            Assert.Equal(playerId, PlayFabCtrl.PlayFabId);
        }

        [Fact]
        public void AGuestSigningOutIsWarnedAndEitherSentToLinkAnAccountOrSignedOut()
        {
            TestWorld.Menu();
            var playerId = PlayFabCtrl.PlayFabId;
            var settings = TestWorld.Open<SettingsPanel>(PanelType.SettingsPanel);

            NotificationViewHandler window = null;
            // The block must report zero from TestWorld.Exceptions while the logout warning is
            // being shown.
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                settings.OnTapLogOutBUtton();
                FrameLoop.Run(1);
                window = TestWorld.Shown<NotificationViewHandler>();
            }));
            // The warning label shows the guest-logout key as its text.
            Assert.Contains(window.GetComponentsInChildren<Text>(), label => label.text == "linked_accounts_device_id_only_logout");
            // Choosing No keeps the player signed in and leaves the account tab showing.
            window.OnButtonNoPressed();
            FrameLoop.Run(3);
            Assert.True(settings.accountTabPanel.activeInHierarchy);
            Assert.Equal(playerId, PlayFabCtrl.PlayFabId);

            settings.OnTapLogOutBUtton();
            FrameLoop.Run(1);
            // Choosing Yes signs out, shows UserPanel and leaves no notification window behind.
            TestWorld.Shown<NotificationViewHandler>().OnButtonYesPressed();
            FrameLoop.Run(2);
            Assert.True(WindowManager.GetWindow<UserPanel>().gameObject.activeInHierarchy);
            Assert.Equal(string.Empty, PlayFabCtrl.PlayFabId);
            Assert.Empty(Object.FindObjectsOfType<NotificationViewHandler>());
        }

        [Fact]
        public void GoogleLinkFailsWhilePlayGamesIsNotSignedIn()
        {
            TestWorld.Menu();

            // The link is refused, and after a fresh read of account info no Google data is
            // attached either.
            Assert.False(Call(cb => PlayFabAccountCtrl.LinkAccount(LinkedAccountUIHandler.LinkedAccountType.GoogleAccount, cb)));
            PlayFabAccountCtrl.UpdateAccountInfo((result, error, ignore) => { }, false);
            FrameLoop.Run(3);
            Assert.Null(PlayFabAccountCtrl.accountInfo.GoogleInfo);
        }

        [Fact]
        public void GuestStopsBeingGuestOnceItHasANameAndPassword()
        {
            TestWorld.Menu();
            var settings = TestWorld.Open<SettingsPanel>(PanelType.SettingsPanel);
            settings.OnAccountTabPressed();
            FrameLoop.Run(3);
            var links = settings.accountTabPanel.GetComponent<LinkAccountPanel>();
            // Single throws if the SolletiaAccount row is missing or appears twice.
            links.linkedAccountHandlers.Single(row => row.accountType == LinkedAccountUIHandler.LinkedAccountType.SolletiaAccount)
                .LinkActionPressed();
            var panel = links.createAccPanel;
            Assert.True(panel.gameObject.activeInHierarchy);
            Assert.True(PlayFabAccountCtrl.IsGuestOnlyAccount());

            panel.emailInput.text = "fox@mail.test";
            panel.passwordInput.text = "secret1";
            // Mismatched passwords set the error key on the panel, and the player stays a guest.
            panel.confirmPasswordInput.text = "secret2";
            panel.OnConfirmUsernameBtnPressed();
            FrameLoop.Run(3);
            Assert.Equal("account_creation_different_password_error_msg", panel.wrongDataLabel.text);
            Assert.True(PlayFabAccountCtrl.IsGuestOnlyAccount());

            panel.confirmPasswordInput.text = "secret1";
            panel.OnConfirmUsernameBtnPressed();
            FrameLoop.Run(3);
            // Account info is refreshed before IsGuestOnlyAccount is read, so the check sees the
            // new login.
            PlayFabAccountCtrl.UpdateAccountInfo((result, error, ignore) => { }, false);
            FrameLoop.Run(3);

            Assert.False(PlayFabAccountCtrl.IsGuestOnlyAccount());
            // After success the create button can be pressed again and the panel is closed.
            Assert.True(panel.createButton.interactable);
            Assert.False(panel.gameObject.activeSelf);
        }
    }
}
