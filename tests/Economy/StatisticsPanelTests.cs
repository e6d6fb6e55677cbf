using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class StatisticsPanelTests
    {
        private static void Rival(string name, int mmr)
        {
            var id = SignedIn.Player("stats-device-" + name);
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = name }, r => { }, e => { });
            PlayFabStandIn.SetStatistic(id, "MMRstat", mmr);
        }

        private static StatisticsPanel Panel()
        {
            var entry = new GameObject("Entry");
            entry.AddComponent<RankRatingEntryUIHandler>().nameLabel = TestWorld.Child<Text>(entry, "Name");
            var go = new GameObject("StatisticsPanel");
            go.SetActive(false);
            var panel = go.AddComponent<StatisticsPanel>();
            panel.rankPrefab = new GameObject("RankPrefab");
            panel.rankHolder = new GameObject("RankHolder");
            panel.seasonTitleLabel = TestWorld.Child<Text>(go, "SeasonTitle");
            panel.seasonPeriodLabel = TestWorld.Child<Text>(go, "SeasonPeriod");
            panel.seasonMaxrankLabel = TestWorld.Child<Text>(go, "SeasonMaxRank");
            foreach (var label in new[] { "matchCountLabel", "matchWinsLabel", "matchWinRatioLabel", "rankNumberLabel", "rankLabel" })
            {
                TestWorld.Set(panel, label, TestWorld.Child<Text>(go, label));
            }
            panel.seasonRewardWindow = new GameObject("SeasonReward");
            panel.rankRatingEntryPrefab = entry;
            panel.ratingTableGrid = TestWorld.Child<RectTransform>(go, "Grid").gameObject;
            panel.friendsRatingTableGrid = new GameObject("FriendsGrid");
            panel.waitingTableSprite = new GameObject("Waiting");
            panel.waitingFriendsTableSprite = new GameObject("WaitingFriends");
            panel.globalTable = new GameObject("Global");
            panel.friendsTable = new GameObject("Friends");
            panel.globalTableIndicator = TestWorld.Child<Text>(go, "GlobalTab");
            panel.friendsTableIndicator = TestWorld.Child<Text>(go, "FriendsTab");
            panel.countPlayersInTable = 4;
            panel.countPlayersInTop = 2;
            return panel;
        }

        [Fact]
        public void TheStatisticsScreenShowsTheWinRatioAndTheTopWithThePlayersNeighbours()
        {
            TestWorld.Reset();
            Rival("Ann", 900);
            Rival("Bob", 800);
            Rival("Cid", 700);
            Rival("Dan", 600);
            Rival("Eve", 500);
            var me = SignedIn.Player("stats-device-me");
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "Meg" }, r => { }, e => { });
            PlayFabStandIn.SetStatistic(me, "MMRstat", 550);
            PlayFabStandIn.SetStatistic(me, PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT, 10);
            PlayFabStandIn.SetStatistic(me, PlayFabUserInfoCtrl.STAT_CODE_MATCH_WINS, 4);
            PlayFabUserInfoCtrl.UpdateStatistics();
            FrameLoop.Run(10);

            var panel = Panel();
            panel.gameObject.SetActive(true);
            FrameLoop.Run(10);

            Assert.Equal("10", ((Text)TestWorld.Get(panel, "matchCountLabel")).text);
            Assert.Equal("40%", ((Text)TestWorld.Get(panel, "matchWinRatioLabel")).text);
            Assert.False(panel.waitingTableSprite.activeSelf);
            var rows = panel.ratingTableGrid.GetComponentsInChildren<RankRatingEntryUIHandler>()
                .OrderBy(r => r.transform.GetSiblingIndex()).Select(r => r.nameLabel.text);
            Assert.Equal(new[] { "Ann", "Bob", "Dan", "Meg" }, rows);
        }
    }
}
