using System;
using System.Linq;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UI.UGUI.Offers;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class OffersTests
    {
        private const string OffersInfo =
            "{\"offers\":[" +
            "{\"id\":\"offer-1\",\"type\":\"content\",\"enable\":true,\"run\":{\"state\":\"active\"},\"pay\":{\"currency\":\"MO\",\"count\":1,\"price\":100},\"items\":[\"#GD:500\"]}," +
            "{\"id\":\"offer-2\",\"type\":\"content\",\"enable\":false,\"run\":{\"state\":\"active\"},\"items\":[\"chests:Chest_basic\"]}," +
            "{\"id\":\"offer-3\",\"type\":\"content\",\"enable\":true,\"run\":{\"state\":\"finished\"},\"items\":[\"chests:Chest_basic\"]}]," +
            "\"lastCyclicGenerateLevel\":0,\"currencyOffersRefreshTime\":0,\"contentOffersRefreshTime\":0}";

        /// <summary>
        /// In the lobby, past the daily rewards, the offers popup shows the enabled, active
        /// offer (of details); bought from it, its ticket is processed by the menu's own purchase loop, which the
        /// back end does not confirm: the offer stays, with its prices shown again.
        /// </summary>
        [Fact]
        public void TheLobbysPopupShowsTheActiveOfferAndAnUnconfirmedPurchaseKeepsIt()
        {
            EnterLobbyWithOffers();
            WindowManager.GetWindow<DailyRewardsPanel>().OnBtnClose();
            // The season's claim, next in the queue, waits its time for the season's data, which a
            // new player has none of.
            var popup = WindowManager.GetWindow<OffersPopupPanel>();
            TestWorld.RunUntil(() => popup.IsOpened);
            Assert.True(popup.IsOpened);
            var offer = Assert.Single(popup.GetComponentsInChildren<OfferUIHandler>());
            Assert.Equal("offer-1", offer.OfferId);
            Assert.Equal(new[] { "offer-1" }, PlayFabOffersCtrl.Offers.Keys);

            bool? bought = null;
            Action<bool, OfferUIInfo, PlayFab.PlayFabError> onBought = (ok, info, error) => bought = ok;
            OffersPurchaseManager.BuyCallBack += onBought;
            try
            {
                offer.OnClickBuyButton();
                Assert.False(TestWorld.Widget<Transform>(offer, "BuyMO").gameObject.activeSelf);
                TestWorld.RunUntil(() => bought != null);
            }
            finally
            {
                OffersPurchaseManager.BuyCallBack -= onBought;
            }

            Assert.False(bought);
            Assert.Empty(PurchaseTicketsContainer.GeTickets(PurchaseTicket.TicketType.Offer));
            Assert.True(PlayFabOffersCtrl.ContainsOfferWithId("offer-1"));
            Assert.True(TestWorld.Widget<Transform>(offer, "BuyMO").gameObject.activeSelf);
        }

        /// <summary>
        /// In the lobby, the player's season stats arrive while the daily rewards are open,
        /// with no season to claim; closing the daily rewards skips the season's claim and opens
        /// the offers popup.
        /// </summary>
        [Fact]
        public void ClosingTheDailyRewardsAfterTheSeasonStatsArriveOpensTheOffersPopup()
        {
            EnterLobbyWithOffers();
            PlayFabStandIn.SetReadOnlyData(PlayFabCtrl.PlayFabId, "SeasonStats", "{\"rankedGamesCount\":0,\"maxRank\":0,\"seasonIndex\":0}");
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            Assert.Equal(WindowShowState.ShouldBeNotShown, Assert.Single(Resources.FindObjectsOfTypeAll<ClaimSeasonRewardsPanel>()).ShowState);

            WindowManager.GetWindow<DailyRewardsPanel>().OnBtnClose();
            var popup = WindowManager.GetWindow<OffersPopupPanel>();
            TestWorld.RunUntil(() => popup.IsOpened);

            Assert.True(popup.IsOpened);
        }

        /// <summary>
        /// The lobby's banner for an offer of details shows their picture and opens the offers popup on it.
        /// </summary>
        [Fact]
        public void TheLobbysOfferBannerOpensThePopupOnItsOffer()
        {
            EnterLobbyWithOffers();
            var banners = UnityEngine.Object.FindObjectOfType<OfferLobbyBannerHolder>();

            var banner = Assert.Single(banners.GetComponentsInChildren<OfferBannerHandler>());
            Assert.Contains(banner.GetComponentsInChildren<Transform>(), picture => picture.name.StartsWith("Shop-Details-01"));
            banner.OnClickBanner();
            FrameLoop.Run(2);

            var popup = WindowManager.GetWindow<OffersPopupPanel>();
            Assert.True(popup.IsOpened);
            Assert.Equal("offer-1", Assert.Single(popup.GetComponentsInChildren<OfferUIHandler>()).OfferId);
        }

        /// <summary>
        /// The shop's Offers category lists the player's offer.
        /// </summary>
        [Fact]
        public void TheShopsOffersCategoryListsTheOffer()
        {
            EnterLobbyWithOffers();
            WindowManager.GetWindow<MatchGamePanel>().OnShop();
            FrameLoop.Run(3);
            var shop = WindowManager.GetWindow<ShopPanel>();

            TestWorld.Widget<UnityEngine.UI.Button>(shop.shopInfoContainer, "Offers").onClick.Invoke();
            FrameLoop.Run(2);

            Assert.True(ShopPanel.OffersCategorySelected);
            Assert.Equal("offer-1", Assert.Single(shop.GetComponentsInChildren<OfferUIHandler>()).OfferId);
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

        /// <summary>
        /// A player past the tutorials, at level 1, whom the server gives three offers (one
        /// disabled, one finished), picks a hero and enters the lobby.
        /// </summary>
        private static void EnterLobbyWithOffers()
        {
            TestWorld.Menu();
            PlayFabStandIn.SetReadOnlyData(PlayFabCtrl.PlayFabId, "level", "1");
            PlayFabStandIn.SetReadOnlyData(PlayFabCtrl.PlayFabId, "offersInfo", OffersInfo);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            foreach (TutorialType part in Enum.GetValues(typeof(TutorialType)))
            {
                TutorialManager.FinishTutorialPart(part);
            }
            Assert.Equal(0, TestWorld.Exceptions(TestWorld.PickHero));
        }
    }
}
