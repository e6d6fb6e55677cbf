/*
 * Drives the statistics screen, the level road map, the season window and the season claim through
 * the game's own panels, with accounts, statistics and title data written through PlayFabStandIn.
 * The Seasons helper writes one ended season and one running season. Two tests use it: one opens
 * the season window from the lobby, and the other restarts the whole program so that the claim
 * window appears in the lobby's window queue.
 */
using System;
using System.Linq;
using Assets.Scripts.UI.ResultScreen;
using Assets.Scripts.UI.RoadMap;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests.Economy
{
    public class StatisticsPanelTests
    {
        /// <summary>
        /// Creates a new guest account, names it, and sets its MMRstat rating. The frames run after
        /// the name request, whose callbacks are empty, let that request be processed before the
        /// statistic is set.
        /// </summary>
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
            // Meg's rating of 550 falls between Dan's 600 and Eve's 500, so the table must list
            // her fifth.
            var me = TestWorld.NewGuest();
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "Meg" }, r => { }, e => { });
            PlayFabStandIn.SetStatistic(me, "MMRstat", 550);
            PlayFabStandIn.SetStatistic(me, PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT, 10);
            PlayFabStandIn.SetStatistic(me, PlayFabUserInfoCtrl.STAT_CODE_MATCH_WINS, 4);
            // Rank 3 with two of its stars.
            PlayFabStandIn.SetStatistic(me, PlayFabUserInfoCtrl.STAT_CODE_RANK, 3002);
            FrameLoop.Run(3);
            // Statistics are refreshed only after the frames, so the client reads the match, win
            // and rank values set just above.
            PlayFabUserInfoCtrl.UpdateStatistics();
            FrameLoop.Run(3);

            var panel = TestWorld.Open<StatisticsPanel>(PanelType.StatisticsPanel);
            FrameLoop.Run(3);

            var labels = panel.GetComponentsInChildren<Text>().Select(label => label.text).ToList();
            // 10 matches with 4 wins give the "10" label and a win ratio of 4 / 10 = 40%.
            Assert.Contains("10", labels);
            Assert.Contains("40%", labels);
            Assert.False(panel.waitingTableSprite.activeSelf);
            var stars = panel.GetComponentsInChildren<RankStarUIHandler>();
            Assert.Equal(3, stars.Length);
            Assert.Equal(new[] { true, true, false }, stars.Select(star => star.GetComponent<Animator>().GetBool("hasStar")));
            // Sorting by sibling index compares the rows in their on-screen order.
            var rows = panel.ratingTableGrid.GetComponentsInChildren<RankRatingEntryUIHandler>()
                .OrderBy(r => r.transform.GetSiblingIndex()).Select(r => r.nameLabel.text);
            Assert.Equal(new[] { "Ann", "Bob", "Cid", "Dan", "Meg", "Eve" }, rows);

            // Another player, signed in on the device at once, sees the table around his own rating.
            var next = TestWorld.NewGuest();
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "Nat" }, r => { }, e => { });
            PlayFabStandIn.SetStatistic(next, "MMRstat", 750);
            FrameLoop.Run(3);
            panel = TestWorld.Open<StatisticsPanel>(PanelType.StatisticsPanel);
            FrameLoop.Run(3);

            Assert.False(panel.waitingTableSprite.activeSelf);
            rows = panel.ratingTableGrid.GetComponentsInChildren<RankRatingEntryUIHandler>()
                .OrderBy(r => r.transform.GetSiblingIndex()).Select(r => r.nameLabel.text);
            Assert.Contains("Nat", rows);
        }

        /// <summary>
        /// The title's seasons: the last one ended a day ago, the current one runs for ten more days.
        /// </summary>
        private static void Seasons()
        {
            // The times are written as JavaScript milliseconds from UTC now. The extra hour on the
            // current season's end keeps the truncated day count in the road-map test at 10: 10
            // days plus 1 hour, less the test's running time, is still a little over 10 days.
            var now = DateTime.UtcNow;
            PlayFabStandIn.TitleData["SeasonsData"] = "[{\"id\": 0, \"startDate\": " + PlayFabUtilities.ToJavaScriptMilliseconds(now.AddDays(-30))
                + ", \"endDate\": " + PlayFabUtilities.ToJavaScriptMilliseconds(now.AddDays(-1)) + "}, {\"id\": 1, \"startDate\": "
                + PlayFabUtilities.ToJavaScriptMilliseconds(now.AddDays(-1)) + ", \"endDate\": " + PlayFabUtilities.ToJavaScriptMilliseconds(now.AddDays(10).AddHours(1)) + "}]";
        }

        /// <summary>
        /// From the lobby, the level road map opens with its line parts from level 2 on, and the
        /// statistics' season button shows the days left in the season.
        /// </summary>
        [Fact]
        public void TheRoadMapAndTheSeasonWindowOpenFromTheLobby()
        {
            TestWorld.Reset();
            Seasons();
            TestWorld.SignIn();
            TestWorld.Lobby();
            var lobby = WindowManager.GetWindow<MatchGamePanel>();

            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                lobby.ShowRoadMapFrontendPanel();
                FrameLoop.Run(3);
            }));
            var parts = Object.FindObjectOfType<RoadMapFrontendPanel>().GetComponentsInChildren<RoadMapLinePartHandler>();
            // The road map's line parts must begin at level 2, and one of them must hold a point
            // for the level above maxLevel.
            Assert.Equal(2, parts.Min(part => part.GetLinePartStartingLevel()));
            Assert.Contains(parts, part => part.GetLevelPointObject(PlayFabUserInfoCtrl.maxLevel + 1) != null);
            // The road map is closed before the statistics panel opens, so only one of them is
            // shown at a time.
            lobby.CloseRoadMapPanel();

            var statistics = TestWorld.Open<StatisticsPanel>(PanelType.StatisticsPanel);
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                statistics.OnPressSeasonReward();
                FrameLoop.Run(2);
            }));
            var season = statistics.seasonRewardWindow.GetComponent<SeasonRewardPanel>();
            Assert.True(season.gameObject.activeInHierarchy);
            Assert.True(season.remainingTimeLabel.gameObject.activeSelf);
            Assert.Equal(10, (int)(PlayFabSeasonCtrl.CurrentSeasonEndDate() - DateTime.Now).TotalDays);
        }

        /// <summary>
        /// A player whose season ended starts the game again at level 2: in the lobby, the window
        /// queue shows the season's claim window, and its claim reaches the back end.
        /// </summary>
        [Fact]
        public void ASecondStartAfterTheSeasonEndedShowsTheSeasonClaimWindow()
        {
            TestWorld.Reset();
            var me = TestWorld.SignIn();
            TestWorld.Lobby();
            // A player past every tutorial, whose last season has ended.
            foreach (TutorialType part in Enum.GetValues(typeof(TutorialType)))
            {
                TutorialManager.FinishTutorialPart(part);
            }
            FrameLoop.Run(5);
            // seasonIndex 0 is the season that Seasons() marks as already ended.
            PlayFabStandIn.SetReadOnlyData(me, "SeasonStats", "{\"rankedGamesCount\": 12, \"maxRank\": 3002, \"seasonIndex\": 0}");
            PlayFabStandIn.SetReadOnlyData(me, "level", "1");

            // Both resets happen before Seasons() is written, so the restarted program reads the
            // ended season 0 and the running season 1.
            FrameLoop.Reset();
            PlayFabStandIn.Reset();
            Seasons();
            // The whole start-up runs through Start.Program. Any exception it raises is counted
            // and must be zero.
            var exceptions = TestWorld.Exceptions(() => global::Start.Program.Run(150));

            Assert.Equal(0, exceptions);
            Assert.True(WindowManager.GetWindow<MatchGamePanel>().gameObject.activeInHierarchy);
            // The daily rewards show first; closed, the season's claim follows.
            WindowManager.GetWindow<DailyRewardsPanel>().OnBtnClose();
            FrameLoop.Run(2);
            var claim = Object.FindObjectOfType<ClaimSeasonRewardsPanel>();
            Assert.NotNull(claim);
            Assert.True(claim.gameObject.activeInHierarchy);

            // The claim is the server's to grant; once it has answered, the chest shows.
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                claim.OnClaimSeasonRewardsPressed();
                // Sixty frames give the claim request time to be answered before the chest slot is
                // checked.
                FrameLoop.Run(60);
            }));
            // chestSlotObject is not public, so it is read through TestWorld.Get.
            Assert.True(((GameObject)TestWorld.Get(claim, "chestSlotObject")).activeSelf);
        }
    }
}
