using PlayFab.Internal;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Account
{
    public class DisplayNameTests
    {
        private static ChangeNameTabPanel ChangeNameTab()
        {
            var go = new GameObject("ChangeNameTabPanel");
            var tab = go.AddComponent<ChangeNameTabPanel>();
            TestWorld.Set(tab, "userNameInput", TestWorld.Child<InputField>(go, "Name"));
            TestWorld.Set(tab, "progressAnimation", new GameObject("Progress"));
            TestWorld.Set(tab, "changeNameButton", TestWorld.Child<Button>(go, "Change"));
            TestWorld.Set(tab, "priceInfoHolder", new GameObject("Price"));
            TestWorld.Set(tab, "priceLabel", TestWorld.Child<Text>(go, "PriceLabel"));
            TestWorld.Set(tab, "freePriceLabel", new GameObject("Free"));
            return tab;
        }

        private static void LoadTitleData(string changeNamePrice)
        {
            PlayFabStandIn.TitleData["changeNamePrice"] = changeNamePrice;
            PlayFabTitleDataCtrl.UpdateTitleData(null);
        }

        [Fact]
        public void PlayerSetsANameAndChangesItOnceForFree()
        {
            TestWorld.Reset();
            AccountWorld.Session();
            var panel = AccountWorld.LoginPanel();
            AccountWorld.SignInGuest();
            LoadTitleData("100");

            panel.userNameSet.text = "Fox_1";
            panel.OnSetName();
            FrameLoop.Run(10);
            Assert.Equal("Fox_1", PlayFabCtrl.UserName);

            var tab = ChangeNameTab();
            tab.Initialize();
            ((InputField)TestWorld.Get(tab, "userNameInput")).text = "Wolf";
            tab.OnPressChangeNameButton();
            FrameLoop.Run(10);

            Assert.Equal("Wolf", PlayFabCtrl.UserName);
            Assert.Equal(1, PlayFabUserNameCtrl.ChangeNameCount);
        }

        [Fact]
        public void NameOfAnotherPlayerIsRefused()
        {
            TestWorld.Reset();
            AccountWorld.Session();
            AccountWorld.SignInGuest();
            PlayFabUserNameCtrl.AddNameToAccount("Taken", null);
            AccountWorld.SignInGuest();

            bool? changed = null;
            string error = null;
            PlayFabUserNameCtrl.AddNameToAccount("taken", (result, text, ignore) =>
            {
                changed = result;
                error = text;
            });
            FrameLoop.Run(10);

            Assert.False(changed);
            Assert.Equal("playfab_error_display_name_not_available", error);
            Assert.NotEqual("taken", PlayFabCtrl.UserName);
        }

        [Theory]
        [InlineData(50, true)]
        [InlineData(49, false)]
        public void SecondChangeNeedsThePriceInBills(int bills, bool changed)
        {
            TestWorld.Reset();
            AccountWorld.Session();
            var playerId = AccountWorld.SignInGuest();
            LoadTitleData("50");
            PlayFabStandIn.AddVirtualCurrency(playerId, "MO", bills);
            PlayFabUserInfoCtrl.UpdateUserInfo(null);
            FrameLoop.Run(10);
            PlayFabUserNameCtrl.ChangeDisplayName("First");
            FrameLoop.Run(10);

            bool? result = null;
            PlayFabUserNameCtrl.ChangeDisplayName("Second", (ok, text, ignore) => result = ok);
            FrameLoop.Run(10);

            Assert.Equal(changed, result);
            Assert.Equal(changed ? "Second" : "First", PlayFabCtrl.UserName);
        }
    }
}
