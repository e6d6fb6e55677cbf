/*
 * Checks display-name changes made through PlayFabUserNameCtrl and the settings panel. A guest's
 * first change costs nothing even though a price is set. A name held by another player is refused
 * even when its letter case differs. A second change succeeds only when the player's "MO" currency
 * covers the price taken from title data.
 */
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Account
{
    public class DisplayNameTests
    {
        /// <summary>
        /// The price is written into title data and then reloaded, so the name controller reads it;
        /// three frames let the update answer.
        /// </summary>
        private static void LoadTitleData(string changeNamePrice)
        {
            PlayFabStandIn.TitleData["changeNamePrice"] = changeNamePrice;
            PlayFabTitleDataCtrl.UpdateTitleData(null);
            FrameLoop.Run(3);
        }

        [Fact]
        public void GuestChangesItsNameOnceForFree()
        {
            TestWorld.Menu();
            // The price is set to 100 and the guest has no currency, yet the first change must
            // still pass.
            LoadTitleData("100");
            Assert.StartsWith("Guest", PlayFabCtrl.UserName);

            var settings = TestWorld.Open<SettingsPanel>(PanelType.SettingsPanel);
            settings.OnChangeNameTabPressed();
            var tab = settings.changeNameTabPanel.GetComponent<ChangeNameTabPanel>();
            tab.GetComponentInChildren<InputField>().text = "Wolf";
            tab.OnPressChangeNameButton();
            FrameLoop.Run(3);

            Assert.Equal("Wolf", PlayFabCtrl.UserName);
            // The free change just used is counted, which makes the next change a priced one.
            Assert.Equal(1, PlayFabUserNameCtrl.ChangeNameCount);
        }

        [Fact]
        public void NameOfAnotherPlayerIsRefused()
        {
            TestWorld.Menu();
            PlayFabUserNameCtrl.AddNameToAccount("Taken", null);
            FrameLoop.Run(3);
            var firstPlayer = PlayFabCtrl.PlayFabId;
            // SignOut returns the login panel, and its new-device login creates a second player.
            TestWorld.SignOut().OnNewDeviceIdLogin();
            FrameLoop.Run(3);
            Assert.NotEqual(firstPlayer, PlayFabCtrl.PlayFabId);

            bool? changed = null;
            string error = null;
            PlayFabUserNameCtrl.AddNameToAccount("taken", (result, text, ignore) =>
            {
                changed = result;
                error = text;
            });
            FrameLoop.Run(3);

            Assert.False(changed);
            // The error is returned as a localisation key, not as display text.
            Assert.Equal("playfab_error_display_name_not_available", error);
            Assert.NotEqual("taken", PlayFabCtrl.UserName);
        }

        [Theory]
        [InlineData(50, true)]
        [InlineData(49, false)]
        public void SecondChangeNeedsThePriceInBills(int bills, bool changed)
        {
            TestWorld.Menu();
            LoadTitleData("50");
            // The currency is granted and user info is refreshed, so the client sees the balance
            // before any change. With a price of 50, a balance of 50 passes and 49 is one short.
            PlayFabStandIn.AddVirtualCurrency(PlayFabCtrl.PlayFabId, "MO", bills);
            PlayFabUserInfoCtrl.UpdateUserInfo(null);
            FrameLoop.Run(3);
            // This first change is free and uses up the free one, so the "Second" change is the
            // one that is charged.
            PlayFabUserNameCtrl.ChangeDisplayName("First");
            FrameLoop.Run(3);

            bool? result = null;
            PlayFabUserNameCtrl.ChangeDisplayName("Second", (ok, text, ignore) => result = ok);
            FrameLoop.Run(3);

            Assert.Equal(changed, result);
            Assert.Equal(changed ? "Second" : "First", PlayFabCtrl.UserName);
        }
    }
}
