using Core;
using Core.Matchmaking;
using Network.Logins;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Account
{
    /// <summary>
    /// The scenes' sign-in objects as the scene files hold them: the session controller with the
    /// build version, the shared coroutine runner and the Game Center support (started); the
    /// back-end controllers and the login panel with its fields.
    /// </summary>
    public static class AccountWorld
    {
        public static PlayFabSessionController Session(string buildVersion = "1.0")
        {
            var go = new GameObject("PlayFabSessionController");
            go.SetActive(false);
            var session = go.AddComponent<PlayFabSessionController>();
            TestWorld.Set(session, "playFabConnectionData", new PlayFabConnectionData { BuildVersion = buildVersion });
            go.SetActive(true);
            new GameObject("CoroutinesController").AddComponent<CoroutinesController>();
            new GameObject("IOSSupprot").AddComponent<IOSSupprot>();
            FrameLoop.RunFrame();
            return session;
        }

        public static UserPanel LoginPanel()
        {
            new GameObject("PlayFabCtrl").AddComponent<PlayFabCtrl>();
            new GameObject("PlayFabBasicLoader").AddComponent<PlayFabBasicLoader>();
            new GameObject("PlayFabInventoryGunsRefresher").AddComponent<SolleTia.BackEnd.Inventory.PlayFabInventoryGunsRefresher>();
            new GameObject("PlayFabUpgradeCharacteristicsCtrl").AddComponent<PlayFabUpgradeCharacteristicsCtrl>();
            new GameObject("UnlockableItemsManager").AddComponent<UnlockableItemsManager>();
            new GameObject("TalentsBuffManager").AddComponent<TalentsBuffManager>();
            var go = new GameObject("UserPanel");
            go.SetActive(false);
            go.AddComponent<Animator>();
            var panel = go.AddComponent<UserPanel>();
            panel.loginProgresLabels = new[] { TestWorld.Child<Text>(go, "Progress") };
            panel.userNameLogin = TestWorld.Child<InputField>(go, "NameLogin");
            panel.userPasswordLogin = TestWorld.Child<InputField>(go, "PasswordLogin");
            panel.userNameCreate = TestWorld.Child<InputField>(go, "NameCreate");
            panel.userEmailCreate = TestWorld.Child<InputField>(go, "EmailCreate");
            panel.userPasswordCreate = TestWorld.Child<InputField>(go, "PasswordCreate");
            panel.userPassword2Create = TestWorld.Child<InputField>(go, "Password2Create");
            panel.userNameSet = TestWorld.Child<InputField>(go, "NameSet");
            panel.loginTypesGrid = new GameObject("LoginTypes");
            panel.loginTypeAndroid = new GameObject("Android");
            panel.loginTypeGameCenter = new GameObject("GameCenter");
            var recovery = new GameObject("RecoveryEmailWindow");
            recovery.SetActive(false);
            panel.recoveryEmailWindow = recovery.AddComponent<RecoveryEmailWindow>();
            panel.recoveryEmailWindow.emailInput = TestWorld.Child<InputField>(recovery, "Email");
            panel.recoveryEmailWindow.sendButton = TestWorld.Child<Button>(recovery, "Send");
            panel.recoveryEmailWindow.progressSprite = new GameObject("Progress");
            go.SetActive(true);
            return panel;
        }

        /// <summary>
        /// Signs in as a new guest through the code's device-id login and returns the player id.
        /// </summary>
        public static string SignInGuest()
        {
            PlayFabLoginCtrl.LogOut();
            bool? signedIn = null;
            PlayFabLoginCtrl.LoginWithDeviceId(DeviceIdController.GenerateNewDeviceId(), (result, error, ignore) => signedIn = result);
            TestWorld.RunUntil(() => signedIn != null);
            Assert.True(signedIn);
            return PlayFabCtrl.PlayFabId;
        }

        /// <summary>
        /// Registers a player through the code's registration and returns the player id.
        /// </summary>
        public static string Register(string name, string email, string password)
        {
            bool? registered = null;
            PlayFabLoginCtrl.RegisterUserToPlayFab(name, email, password, (result, error, ignore) => registered = result);
            TestWorld.RunUntil(() => registered != null);
            Assert.True(registered);
            return PlayFabCtrl.PlayFabId;
        }

        /// <summary>
        /// The next start of the app: the client's session is gone (the back end keeps the accounts),
        /// the scene objects are dropped and the saved data stays.
        /// </summary>
        public static void Restart()
        {
            PlayFabLoginCtrl.LogOut();
            FrameLoop.Reset();
            PlayFabStandIn.Reset();
        }
    }
}
