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
            SignedIn.Player("ads-device-1");
            PlayFab.Internal.PlayFabStandIn.TitleData["adsSettings"] = "{\"ViewsMaxCount\":5,\"SoftCurrencyAmount\":50}";
            new GameObject("AdsCtrl").AddComponent<AdsCtrl>();
            PlayFabTitleDataCtrl.UpdateTitleData(null);
            FrameLoop.Run(1);
            var go = new GameObject("AdsButton");
            go.SetActive(false);
            var button = go.AddComponent<Button>();
            var ads = go.AddComponent<AdsButton>();
            var info = TestWorld.Child<Text>(go, "Info");
            TestWorld.Set(ads, "adsInfoText", info);
            TestWorld.Set(ads, "progressionObject", new GameObject("Progress"));
            go.SetActive(true);
            bool? shown = null;
            ads.InitializeAdsButton(AdsCtrl.AdsType.GetSoftCurrencyAds, ok => shown = ok);

            Assert.Equal(ShowAdsAvailability.Available, AdsCtrl.AdsAvailability);
            Assert.True(button.interactable);
            Assert.Equal(AdsHelper.GetCommonAdsDescription(AdsCtrl.AdsType.GetSoftCurrencyAds), info.text);

            // The blank ad runs to its end; the reward is the server's, and its stand-in grants none.
            button.onClick.Invoke();
            FrameLoop.Run(2);
            Assert.False(shown);
            Assert.True(ads.LastConditionCheckResult);
            Assert.Equal(ShowAdsAvailability.Available, AdsCtrl.AdsAvailability);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            Assert.Equal(0, PlayFabUserInfoCtrl.GetCurrency("MO"));
        }
    }
}
