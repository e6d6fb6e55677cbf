/*
 * Drives the coupon redeem panel from the menu through one accepted redemption and one repeat of
 * the same code, then closes it. Frame runs after each call let the backend replies reach the
 * panel before the asserts. The inventory check shows that the refused retry granted nothing more,
 * and closing the panel turns the currency display's automatic updates back on.
 */
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class RedeemPanelTests
    {
        [Fact]
        public void ACouponShowsItsItemsOnceAndIsRefusedWithTheTranslatedErrorAfter()
        {
            TestWorld.Menu();
            WindowManager.GetWindow<MatchGamePanel>().OnRedeemPanel();
            FrameLoop.Run(2);
            var panel = WindowManager.GetWindow<RedeemPanel>();
            // While the redeem panel is open, the currency display's automatic updates are off.
            Assert.False(CurrencyDisplay.This.automaticUpdate);

            // The title's settings file holds the coupon WELCOME, which grants a chest; the player types it.
            var input = TestWorld.Widget<InputField>(panel, "couponeInput");
            input.text = "WELCOME";
            panel.SendCoupon();
            FrameLoop.Run(5);
            Assert.True(TestWorld.Widget<Transform>(panel, "cardsBlock").gameObject.activeSelf);
            Assert.Equal(1, TestWorld.Widget<Transform>(panel, "cardsGrid").childCount);

            // An accepted send empties the field, so the code is typed again for the retry.
            Assert.Equal(string.Empty, input.text);
            input.text = "WELCOME";
            panel.SendCoupon();
            FrameLoop.Run(5);
            Assert.True(TestWorld.Widget<Transform>(panel, "errorsBlock").gameObject.activeSelf);
            Assert.False(TestWorld.Widget<Transform>(panel, "cardsBlock").gameObject.activeSelf);
            Assert.True(TestWorld.Widget<Transform>(panel, "backButton").gameObject.activeSelf);
            Assert.Equal("coupon_already_redeemed", TestWorld.Widget<Text>(panel, "errorDescriptionLabel").text);
            // The inventory is refreshed before counting, so Single shows that the second send
            // granted no second chest.
            PlayFabInventoryCtrl.UpdateInventory();
            FrameLoop.Run(5);
            Assert.Single(PlayFabInventoryCtrl.InventorySnapshot, item => item.ItemId == "Chest_basic");

            panel.OnBack();
            FrameLoop.Run(2);
            Assert.False(panel.gameObject.activeSelf);
            Assert.True(CurrencyDisplay.This.automaticUpdate);
        }
    }
}
