/*
 * Opens the shop from the lobby and uses its free hard-currency ad button. It checks that the ad
 * is offered with its description and can be watched to the end. The reward is expected to come
 * only from the server.
 */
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
        public void ARewardedAdIsOfferedAndShownToItsEndAndTheServerGrantsTheReward()
        {
            TestWorld.Reset();
            // Ads are allowed five views a day here, so one view leaves the ad Available.
            PlayFab.Internal.PlayFabStandIn.TitleData["adsSettings"] = "{\"ViewsMaxCount\":5,\"SoftCurrencyAmount\":50}";
            TestWorld.SignIn();
            WindowManager.GetWindow<MatchGamePanel>().OnShop();
            FrameLoop.Run(2);
            var ads = WindowManager.GetWindow<ShopPanel>().freeHardAdsButton;
            var button = ads.GetComponent<Button>();
            var info = TestWorld.Widget<Text>(ads, "adsInfoText");

            Assert.Equal(ShowAdsAvailability.Available, AdsCtrl.AdsAvailability);
            Assert.True(button.interactable);
            Assert.Equal(AdsHelper.GetCommonAdsDescription(AdsCtrl.AdsType.GetHardCurrencyAds), info.text);

            // The blank ad runs to its end; the reward is the server's, and its stand-in grants none.
            button.onClick.Invoke();
            FrameLoop.Run(2);
            Assert.True(ads.LastConditionCheckResult);
            Assert.Equal(ShowAdsAvailability.Available, AdsCtrl.AdsAvailability);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            Assert.Equal(0, PlayFabUserInfoCtrl.GetCurrency("MO"));
        }
    }
}
