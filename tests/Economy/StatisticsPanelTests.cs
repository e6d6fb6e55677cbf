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
            var id = TestWorld.NewGuest();
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = name }, r => { }, e => { });
            FrameLoop.Run(3);
            PlayFabStandIn.SetStatistic(id, "MMRstat", mmr);
        }

        [Fact]
        public void TheStatisticsScreenShowsTheWinRatioAndTheRatingTableByRating()
        {
            TestWorld.Menu();
            Rival("Ann", 900);
            Rival("Bob", 800);
            Rival("Cid", 700);
            Rival("Dan", 600);
            Rival("Eve", 500);
            var me = TestWorld.NewGuest();
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "Meg" }, r => { }, e => { });
            PlayFabStandIn.SetStatistic(me, "MMRstat", 550);
            PlayFabStandIn.SetStatistic(me, PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT, 10);
            PlayFabStandIn.SetStatistic(me, PlayFabUserInfoCtrl.STAT_CODE_MATCH_WINS, 4);
            // Rank 3 with two of its stars.
            PlayFabStandIn.SetStatistic(me, PlayFabUserInfoCtrl.STAT_CODE_RANK, 3002);
            FrameLoop.Run(3);
            PlayFabUserInfoCtrl.UpdateStatistics();
            FrameLoop.Run(3);

            var panel = TestWorld.Open<StatisticsPanel>(PanelType.StatisticsPanel);
            FrameLoop.Run(3);

            var labels = panel.GetComponentsInChildren<Text>().Select(label => label.text).ToList();
            Assert.Contains("10", labels);
            Assert.Contains("40%", labels);
            Assert.False(panel.waitingTableSprite.activeSelf);
            var stars = panel.GetComponentsInChildren<RankStarUIHandler>();
            Assert.Equal(3, stars.Length);
            Assert.Equal(new[] { true, true, false }, stars.Select(star => star.GetComponent<Animator>().GetBool("hasStar")));
            var rows = panel.ratingTableGrid.GetComponentsInChildren<RankRatingEntryUIHandler>()
                .OrderBy(r => r.transform.GetSiblingIndex()).Select(r => r.nameLabel.text);
            Assert.Equal(new[] { "Ann", "Bob", "Cid", "Dan", "Meg", "Eve" }, rows);
        }
    }
}
