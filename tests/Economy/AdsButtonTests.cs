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
            TestWorld.SignIn();
            PlayFab.Internal.PlayFabStandIn.TitleData["adsSettings"] = "{\"ViewsMaxCount\":5,\"SoftCurrencyAmount\":50}";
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

            Assert.Equal(ShowAdsAvailability.NotAvailable, AdsCtrl.AdsAvailability);
            Assert.False(button.interactable);
            Assert.Equal("advertisement_not_available", info.text);

            button.onClick.Invoke();
            FrameLoop.Run(2);
            Assert.Null(shown);
            Assert.True(ads.LastConditionCheckResult);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            Assert.Equal(0, PlayFabUserInfoCtrl.GetCurrency("MO"));
        }
    }
}
