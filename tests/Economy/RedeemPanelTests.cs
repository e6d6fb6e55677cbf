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
                var counter = Ui.Child<CurrencyCounter>(go, name);
                counter.label = Ui.Child<Text>(counter.gameObject, "Label");
                Ui.Set(hud, name, counter);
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
                Ui.Set(panel, name, new GameObject(name));
            }
            var code = Ui.Child<Text>(go, "CodeLabel");
            var error = Ui.Child<Text>(go, "Error");
            Ui.Set(panel, "couponeCodeLabel", code);
            Ui.Set(panel, "couponeInput", Ui.Child<InputField>(go, "CodeInput"));
            Ui.Set(panel, "errorDescriptionLabel", error);
            go.SetActive(true);
            Assert.False(CurrencyDisplay.This.automaticUpdate);

            code.text = "SPRING2024#2";
            panel.SendCoupon();

            Assert.True(((GameObject)Ui.Get(panel, "errorsBlock")).activeSelf);
            Assert.False(((GameObject)Ui.Get(panel, "cardsBlock")).activeSelf);
            Assert.True(((GameObject)Ui.Get(panel, "backButton")).activeSelf);
            Assert.Equal("coupon_code_not_found", error.text);
            PlayFabInventoryCtrl.UpdateInventory();
            Assert.Empty(PlayFabInventoryCtrl.InventorySnapshot);

            go.SetActive(false);
            Assert.True(CurrencyDisplay.This.automaticUpdate);
        }
    }
}
