/*
 * Drives the insufficient-funds window for a purchase 250 parts short. The window first offers the
 * missing parts for money. With too little money, it opens a second window showing money and no
 * parts button. Once the 4 MO it asked for are credited, the same click runs the purchase callback
 * and destroys both windows.
 */
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class InsufficientFundsWindowTests
    {
        [Fact]
        public void MissingPartsAreOfferedForMoneyAndWithoutTheMoneyTheMoneyWindowFollows()
        {
            TestWorld.Menu();
            var playFabId = PlayFabCtrl.PlayFabId;
            var bought = false;
            InsufficientFundsWindow window = null;
            // No exception may escape while the window opens; TestWorld.Exceptions returns their
            // count.
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                // As a buy 250 parts short opens it (chest, workshop, upgrade).
                NotificationViewManager.ShowInsufficientFundsWindow(250, InsufficientFundsWindowType.Details, () => bought = true);
                FrameLoop.Run(1);
                window = TestWorld.Shown<InsufficientFundsWindow>();
            }));
            Assert.True(window.buySoftButton.gameObject.activeSelf);
            // The title's price of missing parts: one unit of money a hundred parts, and one more.
            Assert.Equal("4", window.hardCountText.text);

            window.OnClickBuySoftByHard();
            FrameLoop.Run(1);
            var moneyWindow = TestWorld.Shown<InsufficientFundsWindow>();
            Assert.NotSame(window, moneyWindow);
            Assert.True(moneyWindow.moneyImage.activeSelf);
            Assert.False(moneyWindow.buySoftButton.gameObject.activeSelf);
            Assert.False(bought);
            moneyWindow.OnCloseWindow();

            // Exactly the shown price of 4 is credited and the user info refreshed, so the balance
            // now covers it.
            PlayFabStandIn.AddVirtualCurrency(playFabId, "MO", 4);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            window.OnClickBuySoftByHard();
            FrameLoop.Run(1);

            Assert.True(bought);
            // Unity's overloaded == compares destroyed objects equal to null, so these checks show
            // that both windows were destroyed.
            Assert.True(window == null);
            Assert.True(moneyWindow == null);
        }
    }
}
