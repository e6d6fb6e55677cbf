using System.Collections.Generic;
using Network.Logins;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Account
{
    public class SignInTests
    {
        [Fact]
        public void GooglePlayRefusedFallsBackToANewGuestAccount()
        {
            TestWorld.Reset();
            AccountWorld.Session();
            AccountWorld.LoginPanel();

            FrameLoop.Run(3);

            Assert.True(PlayFabCtrl.IsLogged);
            Assert.False(string.IsNullOrEmpty(PlayFabCtrl.PlayFabId));
            Assert.True(DeviceIdController.HasCurrentDeviceId());
            FrameLoop.Run(10);
            Assert.StartsWith("Guest", PlayFabCtrl.UserName);
        }

        [Fact]
        public void GameCenterSignInFailsBackToTheLoginChoice()
        {
            TestWorld.Reset();
            AccountWorld.Session();
            var panel = AccountWorld.LoginPanel();

            panel.OnLoginTypeGameCenter();

            Assert.False(PlayFabCtrl.IsLogged);
            Assert.True(panel.GetComponent<Animator>().GetBool("Panel-LoginType"));
            Assert.False(panel.GetComponent<Animator>().GetBool("Panel-GameCenter"));
        }

        [Theory]
        [InlineData("Hunter")]
        [InlineData("hunter@mail.test")]
        public void RegisteredPlayerSignsInByNameOrEmail(string login)
        {
            TestWorld.Reset();
            AccountWorld.Session();
            var playerId = AccountWorld.Register("Hunter", "hunter@mail.test", "secret1");
            AccountWorld.Restart();
            AccountWorld.Session();
            var panel = AccountWorld.LoginPanel();

            panel.userNameLogin.text = login;
            panel.userPasswordLogin.text = "secret1";
            panel.OnSignIn(true);
            FrameLoop.Run(3);

            Assert.Equal(playerId, PlayFabCtrl.PlayFabId);
            Assert.Equal("Hunter", PlayFabCtrl.UserName);
        }

        [Theory]
        [InlineData("Hunter", "wrong-password", "playfab_error_invalid_username_password")]
        [InlineData("Nobody", "secret1", "playfab_error_account_not_found")]
        public void SignInWithBadCredentialsIsRefused(string login, string password, string message)
        {
            TestWorld.Reset();
            AccountWorld.Session();
            AccountWorld.Register("Hunter", "hunter@mail.test", "secret1");
            AccountWorld.Restart();
            AccountWorld.Session();
            var panel = AccountWorld.LoginPanel();
            var errors = new List<string>();
            Application.LogCallback onLog = (text, stack, type) => errors.Add(text);
            Application.logMessageReceived += onLog;
            try
            {
                panel.userNameLogin.text = login;
                panel.userPasswordLogin.text = password;
                panel.OnSignIn(true);
                Assert.False(PlayFabCtrl.IsLogged);
                FrameLoop.Run(10);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }

            Assert.Contains(errors, e => e.Contains("Login Error: " + message));
        }

        [Theory]
        [InlineData("Hunter", "other@mail.test")]
        [InlineData("Other", "hunter@mail.test")]
        public void RegistrationWithATakenNameOrEmailIsRefused(string name, string email)
        {
            TestWorld.Reset();
            AccountWorld.Session();
            AccountWorld.Register("Hunter", "hunter@mail.test", "secret1");
            AccountWorld.Restart();

            bool? registered = null;
            string error = null;
            PlayFabLoginCtrl.RegisterUserToPlayFab(name, email, "secret2", (result, text, ignore) =>
            {
                registered = result;
                error = text;
            });
            FrameLoop.Run(10);

            Assert.False(registered);
            Assert.False(string.IsNullOrEmpty(error));
            Assert.False(PlayFabCtrl.IsLogged);
        }

        [Theory]
        [InlineData("hunter@mail.test", false)]
        [InlineData("nobody@mail.test", true)]
        public void RecoveryEmailClosesOnlyForAKnownAddress(string email, bool staysOpen)
        {
            TestWorld.Reset();
            global::Start.Program.Run(30);
            AccountWorld.Register("Hunter", "hunter@mail.test", "secret1");
            var go = new GameObject("RecoveryEmailWindow");
            go.SetActive(false);
            var window = go.AddComponent<RecoveryEmailWindow>();
            window.emailInput = TestWorld.Child<UnityEngine.UI.InputField>(go, "Email");
            window.sendButton = TestWorld.Child<UnityEngine.UI.Button>(go, "Send");
            window.progressSprite = new GameObject("Progress");

            window.InitWithEmail(email);
            window.OnPressSend();
            FrameLoop.Run(10);

            Assert.Equal(staysOpen, go.activeSelf);
            Assert.True(window.sendButton.interactable);
        }
    }
}
