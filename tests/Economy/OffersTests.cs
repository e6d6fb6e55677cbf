using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI.Offers;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class OffersTests
    {
        [Fact]
        public void OnlyEnabledActiveOffersAreListedAndAnUnconfirmedPurchaseFails()
        {
            TestWorld.Reset();
            var playFabId = TestWorld.SignIn();
            PlayFabStandIn.SetReadOnlyData(playFabId, "offersInfo",
                "{\"offers\":[" +
                "{\"id\":\"offer-1\",\"type\":\"special\",\"enable\":true,\"run\":{\"state\":\"active\"},\"pay\":{\"currency\":\"MO\",\"count\":1,\"price\":100}}," +
                "{\"id\":\"offer-2\",\"type\":\"special\",\"enable\":false,\"run\":{\"state\":\"active\"}}," +
                "{\"id\":\"offer-3\",\"type\":\"special\",\"enable\":true,\"run\":{\"state\":\"finished\"}}]," +
                "\"lastCyclicGenerateLevel\":0,\"currencyOffersRefreshTime\":0,\"contentOffersRefreshTime\":0}");
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(10);

            Assert.Equal(new[] { "offer-1" }, PlayFabOffersCtrl.Offers.Keys);

            // Bought from the menu through its ticket: the back end does not confirm it, so it fails.
            PurchaseTicketsContainer.OnLogIn(playFabId);
            bool? bought = null;
            OffersPurchaseManager.StartPurchaseCoroutine((ok, offer, error) => bought = ok);
            OffersPurchaseManager.CreateTicket(OffersConfigureHelper.GetOfferUIInfoFromOfferJson(PlayFabOffersCtrl.Offers["offer-1"]));
            FrameLoop.Run(10);
            Assert.False(bought);
            Assert.True(PlayFabOffersCtrl.ContainsOfferWithId("offer-1"));
        }

        [Theory]
        [InlineData(-1, true)]
        [InlineData(1, false)]
        public void CyclicOffersAreRefreshedOnceTheirRefreshTimeHasPassed(int hoursFromNow, bool needRefresh)
        {
            TestWorld.Reset();
            var refreshTime = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddHours(hoursFromNow));
            var info = new ReadOnlyDataOffersInfo
            {
                lastCyclicGenerateLevel = 3, currencyOffersRefreshTime = refreshTime, contentOffersRefreshTime = refreshTime
            };

            Assert.Equal(needRefresh, info.NeedRefreshCyclicOffers);
        }
    }
}
