/*
 * Seeds back-end data for a player who has signed in: level thresholds in title data, a catalog
 * item granted to the player, two currencies, a win statistic and a news item. It then runs
 * PlayFabCtrl.LoadBasic and checks that each piece reached its client-side controller.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Account
{
    public class ProfileLoadTests
    {
        [Fact]
        public void ProfileLoadsAfterSignIn()
        {
            TestWorld.Reset();
            // The thresholds are a JSON array of strings, 0, 100 and 300.
            PlayFabStandIn.TitleData["LevelsExperience"] = "[\"0\",\"100\",\"300\"]";
            var playerId = TestWorld.SignIn();
            PlayFabStandIn.Catalog.Add(new CatalogItem { ItemId = "chest_small", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_DEFAULT, Tags = new List<string>() });
            PlayFabStandIn.GrantItem(playerId, "chest_small", PlayFabCatalogsCtrl.CATALOG_DEFAULT);
            PlayFabStandIn.AddVirtualCurrency(playerId, "MO", 120);
            // Experience enough for the next level, whose level-up the back end does not confirm.
            PlayFabStandIn.AddVirtualCurrency(playerId, "EX", 150);
            PlayFabStandIn.SetStatistic(playerId, PlayFabUserInfoCtrl.STAT_CODE_MATCH_WINS, 7);
            PlayFabStandIn.News.Add(new TitleNewsItem { NewsId = "n1", Title = "Season 2" });

            bool? loaded = null;
            PlayFabCtrl.LoadBasic(result => loaded = result);
            // RunUntil keeps running frames until LoadBasic's callback has set the flag.
            TestWorld.RunUntil(() => loaded != null);

            Assert.True(loaded);
            Assert.NotNull(PlayFabCatalogsCtrl.GetCatalogItem(PlayFabCatalogsCtrl.CATALOG_DEFAULT, "chest_small"));
            Assert.Equal(120, PlayFabUserInfoCtrl.GetCurrency("MO"));
            Assert.Equal(150, PlayFabUserInfoCtrl.GetCurrency("EX"));
            // The level stays 0 even though 150 experience lies between the 100 and 300
            // thresholds.
            Assert.Equal(0, PlayFabUserInfoCtrl.currentLevel);
            Assert.Equal(7, PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_WINS));
            Assert.Equal("Season 2", Assert.Single(PlayFabTitleNewsCtrl.titleNews).Title);
        }
    }
}
