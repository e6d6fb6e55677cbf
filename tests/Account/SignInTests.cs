/*
 * Covers how a player gets in and out: falling back to a new guest on menu start, Game Center
 * sign-in returning to the login choice, signing in by name or email, refused credentials, refused
 * registrations and password-recovery email. Most tests start from TestWorld.Menu, register a
 * player with Register where needed, then take the login panel from TestWorld.SignOut and drive it
 * the way the UI would. Three frames are run for each back-end answer. Failures are checked
 * through localisation keys, either in logged messages or in notification labels.
 */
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
        /// <summary>
        /// Registers a player through the code's registration and returns the player id.
        /// </summary>
        private static string Register(string name, string email, string password)
        {
            bool? registered = null;
            // The id read right after registration is the one a later sign-in must return, so
            // registration has to leave the new player signed in.
            PlayFabLoginCtrl.RegisterUserToPlayFab(name, email, password, (result, error, ignore) => registered = result);
            FrameLoop.Run(3);
            Assert.True(registered);
            return PlayFabCtrl.PlayFabId;
        }

        [Fact]
        public void GooglePlayRefusedFallsBackToANewGuestAccountWhoPicksAHeroFirst()
        {
            TestWorld.Menu();

            // After the menu starts, the player is signed in as a guest with a device id. Hero
            // selection is showing and the user panel is inactive.
            Assert.True(PlayFabCtrl.IsLogged);
            Assert.True(DeviceIdController.HasCurrentDeviceId());
            Assert.StartsWith("Guest", PlayFabCtrl.UserName);
            Assert.True(WindowManager.GetWindow<CharacterSelectionPanel>().gameObject.activeInHierarchy);
            Assert.False(WindowManager.GetWindow<UserPanel>().gameObject.activeSelf);
        }

        [Fact]
        public void GameCenterSignInFailsBackToTheLoginChoice()
        {
            TestWorld.Menu();
            var panel = TestWorld.SignOut();

            panel.OnLoginTypeGameCenter();
            FrameLoop.Run(3);

            Assert.Equal(string.Empty, PlayFabCtrl.PlayFabId);
            // The animator flags show the login-type choice again, with the Game Center panel not
            // shown.
            Assert.True(panel.GetComponent<Animator>().GetBool("Panel-LoginType"));
            Assert.False(panel.GetComponent<Animator>().GetBool("Panel-GameCenter"));
        }

        [Theory]
        [InlineData("Hunter")]
        [InlineData("hunter@mail.test")]
        public void RegisteredPlayerSignsInByNameOrEmail(string login)
        {
            TestWorld.Menu();
            var playerId = Register("Hunter", "hunter@mail.test", "secret1");
            var panel = TestWorld.SignOut();

            panel.userNameLogin.text = login;
            panel.userPasswordLogin.text = "secret1";
            panel.OnSignIn(true);
            FrameLoop.Run(3);

            // The name and the email both lead to the same player id and display name.
            Assert.Equal(playerId, PlayFabCtrl.PlayFabId);
            Assert.Equal("Hunter", PlayFabCtrl.UserName);
        }

        /// <summary>
        /// A wrong password and an unknown login are each refused, with different error keys.
        /// </summary>
        [Theory]
        [InlineData("Hunter", "wrong-password", "playfab_error_invalid_username_password")]
        [InlineData("Nobody", "secret1", "playfab_error_account_not_found")]
        public void SignInWithBadCredentialsIsRefused(string login, string password, string message)
        {
            TestWorld.Menu();
            Register("Hunter", "hunter@mail.test", "secret1");
            var panel = TestWorld.SignOut();
            var errors = new List<string>();
            // Every log message is kept, not only errors, because the refusal is checked as logged
            // text.
            Application.LogCallback onLog = (text, stack, type) => errors.Add(text);
            Application.logMessageReceived += onLog;
            try
            {
                panel.userNameLogin.text = login;
                panel.userPasswordLogin.text = password;
                panel.OnSignIn(true);
                FrameLoop.Run(3);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }

            Assert.Equal(string.Empty, PlayFabCtrl.PlayFabId);
            // The logged text carries the key after the "Login Error: " prefix.
            Assert.Contains(errors, e => e.Contains("Login Error: " + message));
        }

        /// <summary>
        /// A taken name alone or a taken email alone is enough to refuse registration.
        /// </summary>
        [Theory]
        [InlineData("Hunter", "other@mail.test")]
        [InlineData("Other", "hunter@mail.test")]
        public void RegistrationWithATakenNameOrEmailIsRefused(string name, string email)
        {
            TestWorld.Menu();
            Register("Hunter", "hunter@mail.test", "secret1");
            TestWorld.SignOut();

            bool? registered = null;
            string error = null;
            PlayFabLoginCtrl.RegisterUserToPlayFab(name, email, "secret2", (result, text, ignore) =>
            {
                registered = result;
                error = text;
            });
            FrameLoop.Run(3);

            Assert.False(registered);
            // The refusal comes with a non-empty error, and the failed registration leaves nobody
            // signed in.
            Assert.False(string.IsNullOrEmpty(error));
            Assert.Equal(string.Empty, PlayFabCtrl.PlayFabId);
        }

        /// <summary>
        /// A known address closes the recovery window, while an unknown one leaves it open.
        /// </summary>
        [Theory]
        [InlineData("hunter@mail.test", false)]
        [InlineData("nobody@mail.test", true)]
        public void RecoveryEmailClosesOnlyForAKnownAddress(string email, bool staysOpen)
        {
            TestWorld.Menu();
            Register("Hunter", "hunter@mail.test", "secret1");
            var panel = TestWorld.SignOut();

            // The address goes into the login name field before the recovery window is opened, not
            // into the window itself.
            panel.userNameLogin.text = email;
            panel.OnRecoverPasswordButtonPressed();
            panel.recoveryEmailWindow.OnPressSend();
            FrameLoop.Run(3);

            Assert.Equal(staysOpen, panel.recoveryEmailWindow.gameObject.activeSelf);
            // The send button can be pressed again in either case.
            Assert.True(panel.recoveryEmailWindow.sendButton.interactable);
            // The notification window tells how it went.
            var notice = Assert.Single(Object.FindObjectsOfType<NotificationViewHandler>());
            // The key shown depends on whether the address was known.
            Assert.Contains(notice.GetComponentsInChildren<UnityEngine.UI.Text>(),
                label => label.text == (staysOpen ? "login_recovery_email_failed_message" : "login_recovery_email_success_message"));
        }
    }
}
