using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class RedeemPanelTests
    {
        private static void CurrencyHud()
        {
            var go = new GameObject("CurrencyDisplay");
            go.SetActive(false);
            var hud = go.AddComponent<CurrencyDisplay>();
            foreach (var name in new[] { "moneyCounter", "detailsCounter", "externalMoneyCounter", "externalDetailsCounter" })
            {
                var counter = TestWorld.Child<CurrencyCounter>(go, name);
                counter.label = TestWorld.Child<Text>(counter.gameObject, "Label");
                TestWorld.Set(hud, name, counter);
            }
            go.SetActive(true);
        }

        [Fact]
        public void AnUnknownCouponShowsTheTranslatedErrorAndGrantsNothing()
        {
            TestWorld.Reset();
            SignedIn.Player("coupon-device-1");
            CurrencyHud();
            var go = new GameObject("RedeemPanel");
            go.SetActive(false);
            var panel = go.AddComponent<RedeemPanel>();
            foreach (var name in new[] { "backButton", "inputBlock", "cardsBlock", "loadingProgressBlock", "cardsGrid", "errorsBlock" })
            {
                TestWorld.Set(panel, name, new GameObject(name));
            }
            var code = TestWorld.Child<Text>(go, "CodeLabel");
            var error = TestWorld.Child<Text>(go, "Error");
            TestWorld.Set(panel, "couponeCodeLabel", code);
            TestWorld.Set(panel, "couponeInput", TestWorld.Child<InputField>(go, "CodeInput"));
            TestWorld.Set(panel, "errorDescriptionLabel", error);
            go.SetActive(true);
            Assert.False(CurrencyDisplay.This.automaticUpdate);

            code.text = "SPRING2024#2";
            panel.SendCoupon();
            FrameLoop.Run(10);

            Assert.True(((GameObject)TestWorld.Get(panel, "errorsBlock")).activeSelf);
            Assert.False(((GameObject)TestWorld.Get(panel, "cardsBlock")).activeSelf);
            Assert.True(((GameObject)TestWorld.Get(panel, "backButton")).activeSelf);
            Assert.Equal("coupon_code_not_found", error.text);
            PlayFabInventoryCtrl.UpdateInventory();
            Assert.Empty(PlayFabInventoryCtrl.InventorySnapshot);

            go.SetActive(false);
            Assert.True(CurrencyDisplay.This.automaticUpdate);
        }
    }
}
