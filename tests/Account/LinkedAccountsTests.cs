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
        private static bool? Call(System.Action<PlayFabCtrl.CallBackWithError> action)
        {
            bool? answer = null;
            action((result, error, ignore) => answer = result);
            TestWorld.RunUntil(() => answer != null);
            return answer;
        }

        [Fact]
        public void DeviceIsUnlinkedAndLinkedAgainThenThePlayerLogsOut()
        {
            TestWorld.Reset();
            AccountWorld.Session();
            var playerId = AccountWorld.SignInGuest();
            var oldDeviceId = DeviceIdController.GetCurrentDeviceId();

            Assert.True(Call(cb => PlayFabAccountCtrl.UnlinkAccount(LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount, cb)));
            Assert.False(DeviceIdController.HasCurrentDeviceId());

            Assert.True(Call(cb => PlayFabAccountCtrl.LinkAccount(LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount, cb)));
            var newDeviceId = DeviceIdController.GetCurrentDeviceId();
            Assert.NotEqual(oldDeviceId, newDeviceId);

            PlayFabLoginCtrl.LogOut(true);
            Assert.Equal(string.Empty, PlayFabCtrl.PlayFabId);
            Assert.Null(PlayFabAccountCtrl.accountInfo);

            Assert.False(Call(cb => PlayFabLoginCtrl.LoginWithDeviceId(oldDeviceId, cb, false)));
            Assert.True(Call(cb => PlayFabLoginCtrl.LoginWithDeviceId(newDeviceId, cb, false)));
            Assert.Equal(playerId, PlayFabCtrl.PlayFabId);
        }

        [Fact]
        public void GoogleLinkFailsWhilePlayGamesIsNotSignedIn()
        {
            TestWorld.Reset();
            AccountWorld.Session();
            AccountWorld.SignInGuest();

            Assert.False(Call(cb => PlayFabAccountCtrl.LinkAccount(LinkedAccountUIHandler.LinkedAccountType.GoogleAccount, cb)));
            PlayFabAccountCtrl.UpdateAccountInfo((result, error, ignore) => { }, false);
            Assert.Null(PlayFabAccountCtrl.accountInfo.GoogleInfo);
        }

        [Fact]
        public void GuestStopsBeingGuestOnceItHasANameAndPassword()
        {
            TestWorld.Reset();
            AccountWorld.Session();
            AccountWorld.SignInGuest();
            var go = new GameObject("CreateSolleTiaAccPanel");
            go.SetActive(false);
            var panel = go.AddComponent<CreateSolleTiaAccPanel>();
            panel.addUsernamePasswordPanel = new GameObject("AddUsernamePassword");
            panel.progressSprite = new GameObject("Progress");
            panel.emailInput = TestWorld.Child<InputField>(go, "Email");
            panel.passwordInput = TestWorld.Child<InputField>(go, "Password");
            panel.confirmPasswordInput = TestWorld.Child<InputField>(go, "Confirm");
            panel.wrongDataLabel = TestWorld.Child<Text>(go, "Wrong");
            panel.createButton = TestWorld.Child<Button>(go, "Create");
            go.SetActive(true);
            bool? created = null;
            panel.onAccountCreateDelegate = (result, error) => created = result;
            Assert.True(PlayFabAccountCtrl.IsGuestOnlyAccount());

            panel.emailInput.text = "fox@mail.test";
            panel.passwordInput.text = "secret1";
            panel.confirmPasswordInput.text = "secret2";
            panel.OnConfirmUsernameBtnPressed();
            Assert.Null(created);
            Assert.Equal("account_creation_different_password_error_msg", panel.wrongDataLabel.text);

            panel.confirmPasswordInput.text = "secret1";
            panel.OnConfirmUsernameBtnPressed();
            PlayFabAccountCtrl.UpdateAccountInfo((result, error, ignore) => { }, false);
            FrameLoop.Run(10);

            Assert.True(created);
            Assert.False(PlayFabAccountCtrl.IsGuestOnlyAccount());
            Assert.True(panel.createButton.interactable);
        }
    }
}
