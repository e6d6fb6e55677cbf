/*
 * Checks premium status and the shop's Premium category. Owning a premium-class item and calling
 * FindAndApplyPremiums leaves premium off when the server gives no answer. Only the saved expiry
 * under CODE_PREMIUM_TIME decides it: an expiry ahead turns premium on with the time left, and a
 * past one turns it off. The shop test sells an android pass holding 2592000 seconds and expects
 * one tile showing 30 days.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class PremiumTests
    {
        [Fact]
        public void PremiumFollowsTheSavedExpiryAndAnUnconfirmedActivationLeavesItOff()
        {
            TestWorld.Reset();
            var playFabId = TestWorld.SignIn();
            PlayFabStandIn.Catalog.Add(new CatalogItem { ItemId = "Premium30", ItemClass = PlayFabPremiumCtrl.CODE_PREMIUM_ITEM_CLASS, CatalogVersion = PlayFabCatalogsCtrl.CATALOG_DEFAULT });
            PlayFabStandIn.GrantItem(playFabId, "Premium30", PlayFabCatalogsCtrl.CATALOG_DEFAULT);
            PlayFabInventoryCtrl.UpdateInventory();
            PlayFabUserInfoCtrl.UpdateUserInfo();
            // Owning the premium item alone does not grant premium.
            Assert.False(PlayFabPremiumCtrl.UserHasPremium());

            // The activation is the server's; its empty answer sets no expiry.
            PlayFabPremiumCtrl.FindAndApplyPremiums();
            Assert.False(PlayFabPremiumCtrl.UserHasPremium());
            // With no expiry saved, the remaining time is negative.
            Assert.True(PlayFabPremiumCtrl.GetUserPremiumTime().TotalSeconds < 0);

            var inADay = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddDays(1));
            // The expiry is stored as a string of JavaScript milliseconds.
            PlayFabStandIn.SetReadOnlyData(playFabId, PlayFabPremiumCtrl.CODE_PREMIUM_TIME, inADay.ToString());
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(10);
            Assert.True(PlayFabPremiumCtrl.UserHasPremium());
            // One day ahead gives about 24 hours; the 23.9 to 24.1 range absorbs the time the ten
            // frames take.
            Assert.InRange(PlayFabPremiumCtrl.GetUserPremiumTime().TotalHours, 23.9, 24.1);

            var anHourAgo = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddHours(-1));
            PlayFabStandIn.SetReadOnlyData(playFabId, PlayFabPremiumCtrl.CODE_PREMIUM_TIME, anHourAgo.ToString());
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(10);
            // An expiry an hour in the past turns premium off again.
            Assert.False(PlayFabPremiumCtrl.UserHasPremium());
        }

        /// <summary>
        /// The shop's Premium category shows a tile for each premium pass that the catalog sells
        /// in the store, with its days.
        /// </summary>
        [Fact]
        public void TheShopsPremiumCategoryShowsATileForEachPremiumPassOfTheStore()
        {
            TestWorld.Reset();
            // The item id is the android purchase pattern followed by premium30.
            var premium = PlayFabCatalogsCtrl.ANDROID_PURCHASE_ITEM_ID_PATTERN + "premium30";
            // The pass is in the catalog before sign-in and no UpdateCatalog follows, so the shop
            // must find it in the catalog loaded by sign-in and the lobby.
            PlayFabStandIn.Catalog.Add(new CatalogItem
            {
                ItemId = premium, ItemClass = "premium", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_DEFAULT,
                Tags = new List<string> { "shop-prem", "android" }, CustomData = "{\"premiumTime\": 2592000}"
            });
            TestWorld.SignIn();
            TestWorld.Lobby();
            WindowManager.GetWindow<MatchGamePanel>().OnShop();
            FrameLoop.Run(3);
            var shop = WindowManager.GetWindow<ShopPanel>();

            TestWorld.Widget<Button>(shop.shopInfoContainer, "Premium").onClick.Invoke();
            FrameLoop.Run(2);

            Assert.True(ShopPanel.PremiumsCategorySelected);
            var tile = Assert.Single(shop.GetComponentsInChildren<PremiumUIHandler>());
            Assert.Equal(premium, tile.Id);
            // premiumTime 2592000 seconds divided by 86400 gives 30, so the days text starts with
            // 30 and a space.
            Assert.StartsWith("30 ", TestWorld.Widget<Text>(tile, "daysText").text);
        }
    }
}
