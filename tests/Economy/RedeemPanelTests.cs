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
        public void AnUnknownCouponShowsTheTranslatedErrorAndGrantsNothing()
        {
            TestWorld.Menu();
            WindowManager.GetWindow<MatchGamePanel>().OnRedeemPanel();
            FrameLoop.Run(2);
            var panel = WindowManager.GetWindow<RedeemPanel>();
            Assert.False(CurrencyDisplay.This.automaticUpdate);

            TestWorld.Widget<Text>(panel, "couponeCodeLabel").text = "SPRING2024#2";
            panel.SendCoupon();
            FrameLoop.Run(3);

            Assert.True(TestWorld.Widget<Transform>(panel, "errorsBlock").gameObject.activeSelf);
            Assert.False(TestWorld.Widget<Transform>(panel, "cardsBlock").gameObject.activeSelf);
            Assert.True(TestWorld.Widget<Transform>(panel, "backButton").gameObject.activeSelf);
            Assert.Equal("coupon_code_not_found", TestWorld.Widget<Text>(panel, "errorDescriptionLabel").text);
            PlayFabInventoryCtrl.UpdateInventory();
            FrameLoop.Run(3);
            Assert.Empty(PlayFabInventoryCtrl.InventorySnapshot);

            panel.OnBack();
            FrameLoop.Run(2);
            Assert.False(panel.gameObject.activeSelf);
            Assert.True(CurrencyDisplay.This.automaticUpdate);
        }
    }
}
