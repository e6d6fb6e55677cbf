using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class AdsButtonTests
    {
        [Fact]
        public void WithNoAdReadyTheAdsButtonIsOffAndAClickGrantsNothing()
        {
            TestWorld.Reset();
            PlayFab.Internal.PlayFabStandIn.TitleData["adsSettings"] = "{\"ViewsMaxCount\":5,\"SoftCurrencyAmount\":50}";
            TestWorld.SignIn();
            WindowManager.GetWindow<MatchGamePanel>().OnShop();
            FrameLoop.Run(2);
            var ads = WindowManager.GetWindow<ShopPanel>().freeSoftAdsButton;
            var button = ads.GetComponent<Button>();
            var info = TestWorld.Widget<Text>(ads, "adsInfoText");

            Assert.Equal(ShowAdsAvailability.NotAvailable, AdsCtrl.AdsAvailability);
            Assert.False(button.interactable);
            Assert.Equal("advertisement_not_available", info.text);

            button.onClick.Invoke();
            FrameLoop.Run(2);
            Assert.True(ads.LastConditionCheckResult);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            Assert.Equal(0, PlayFabUserInfoCtrl.GetCurrency("MO"));
        }
    }
}
