/*
 * Covers the daily reward track built from the DailyRewards title data: three chest rewards, the
 * third marked rare. The Rewards helper signs in and writes the last claim time and the claimed
 * index as read-only data. It can also write a premium expiry, then refreshes user info so the
 * track is rebuilt from it. The tests check each reward's state for several claim histories and
 * that an unconfirmed claim keeps the ready reward. They also check that the lobby window shows
 * after sign-in and again when a tutorial step checks the rewards.
 */
using System;
using System.Linq;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;
using State = SolleTia.BackEnd.PlayFabDailyRewardsCtrl.Reward.State;

namespace Game.Tests.Economy
{
    public class DailyRewardsTests
    {
        [Fact]
        public void TheDayAfterAClaimTheNextRewardIsReadyAndAnUnconfirmedClaimKeepsIt()
        {
            TestWorld.Reset();
            // Reward 0 claimed a day ago should make reward 1 Ready and leave reward 2 Closed.
            Rewards(daysAgo: 1, claimedIndex: "0");

            Assert.Equal(new[] { State.Geted, State.Ready, State.Closed }, PlayFabDailyRewardsCtrl.Rewards.Select(r => r.state));
            Assert.True(PlayFabDailyRewardsCtrl.Rewards[2].rare);
            Assert.Equal(WindowShowState.ShouldBeShown, WindowManager.GetWindow<DailyRewardsPanel>().ShowState);

            bool? claimed = null;
            PlayFabDailyRewardsCtrl.GetDailyReward(false, (ok, item) => claimed = ok);
            FrameLoop.Run(3);
            Assert.False(claimed);
            Assert.True(PlayFabDailyRewardsCtrl.SomeRewardIsAvailable());
            // After the failed claim the same reward stays Ready.
            Assert.Equal(State.Ready, PlayFabDailyRewardsCtrl.Rewards[1].state);
        }

        /// <summary>
        /// A player past the tutorials signs in and enters the lobby: the daily rewards window
        /// shows first, with a tile for each reward. Closed, it shows again when a tutorial step
        /// checks the rewards, after the step's delay.
        /// </summary>
        [Fact]
        public void TheDailyWindowShowsInTheLobbyAfterSignInAndAgainWhenATutorialStepChecksTheRewards()
        {
            TestWorld.Menu();
            // Level 1 and all tutorial parts finished put the player past the tutorials, so the
            // lobby can show the window.
            PlayFabStandIn.SetReadOnlyData(PlayFabCtrl.PlayFabId, "level", "1");
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            foreach (TutorialType part in Enum.GetValues(typeof(TutorialType)))
            {
                TutorialManager.FinishTutorialPart(part);
            }
            TestWorld.PickHero();

            var window = WindowManager.GetWindow<DailyRewardsPanel>();
            Assert.True(window.gameObject.activeInHierarchy);
            Assert.Equal(PlayFabDailyRewardsCtrl.Rewards.Count, window.GetComponentsInChildren<DailyRewardPreviewUIHandler>().Length);

            window.OnBtnClose();
            // The action runs outside any tutorial, just to trigger the rewards check.
            new GameObject("CheckDailyRewards").AddComponent<TutorialAction_CheckDailyRewards>().StartAction();
            FrameLoop.Run(2);
            // Two frames later the window is still closed, because the step waits its delay first.
            Assert.False(window.gameObject.activeSelf);
            TestWorld.RunUntil(() => window.gameObject.activeSelf);
            Assert.True(window.gameObject.activeSelf);
        }

        /// <summary>
        /// In the lobby, the daily window shows a tile for each day, the rare day's among them; a
        /// Claim with the window's button, unconfirmed by the server, turns the ready day's tile.
        /// </summary>
        [Fact]
        public void AClaimWithTheWindowsButtonTurnsTheReadyDaysTileAndKeepsATileADay()
        {
            TestWorld.Reset();
            var playFabId = Rewards(daysAgo: 1, claimedIndex: "0");
            PlayFabStandIn.SetReadOnlyData(playFabId, "level", "1");
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            foreach (TutorialType part in Enum.GetValues(typeof(TutorialType)))
            {
                TutorialManager.FinishTutorialPart(part);
            }
            var window = WindowManager.GetWindow<DailyRewardsPanel>();
            Assert.Equal(0, TestWorld.Exceptions(TestWorld.PickHero));
            // Day 2 is the one made Ready by a claim on day 1 yesterday.
            var ready = window.GetComponentsInChildren<DailyRewardPreviewUIHandler>().Single(tile => tile.Day == 2);

            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                window.OnBtnClaim();
                FrameLoop.Run(30);
            }));
            // Unity's overloaded == reports a destroyed tile as null, which is how the replaced
            // tile is detected; Assert.Null would not see this.
            Assert.True(ready == null);
            Assert.True(window.gameObject.activeInHierarchy);
            // After the claim each day still has exactly one tile.
            Assert.Equal(new[] { 1, 2, 3 }, window.GetComponentsInChildren<DailyRewardPreviewUIHandler>().Select(tile => tile.Day).OrderBy(day => day));
        }

        /// <summary>
        /// Claimed today, nothing new is ready; last day claimed yesterday, the track restarts at
        /// the first; three days missed, the next is WillBeReseted, unless premium is active, which
        /// keeps it Ready.
        /// </summary>
        [Theory]
        [InlineData(0, "0", false, new[] { State.Geted, State.Closed, State.Closed })]
        [InlineData(1, "2", false, new[] { State.Ready, State.Closed, State.Closed })]
        [InlineData(3, "0", false, new[] { State.Geted, State.WillBeReseted, State.Closed })]
        [InlineData(3, "0", true, new[] { State.Geted, State.Ready, State.Closed })]
        public void TheRewardTrackWaitsADayRestartsAfterTheLastDayAndResetsAfterAMissedDayWithoutPremium(int daysAgo, string claimedIndex, bool premium, State[] states)
        {
            TestWorld.Reset();
            Rewards(daysAgo, claimedIndex, premium);

            Assert.Equal(states, PlayFabDailyRewardsCtrl.Rewards.Select(r => r.state));
        }

        private static string Rewards(int daysAgo, string claimedIndex, bool premium = false)
        {
            foreach (var id in new[] { "Daily-1", "Daily-2", "Daily-3" })
            {
                PlayFabStandIn.Catalog.Add(new CatalogItem { ItemId = id, CatalogVersion = PlayFabCatalogsCtrl.CATALOG_CHESTS });
            }
            PlayFabStandIn.TitleData["DailyRewards"] =
                "[{\"id\":\"Daily-1\",\"cat\":\"chests\"},{\"id\":\"Daily-2\",\"cat\":\"chests\"},{\"id\":\"Daily-3\",\"cat\":\"chests\",\"rare\":1}]";
            var playFabId = TestWorld.SignIn();
            // The claim time is offset from the server's time, not the machine's, and written in
            // JavaScript milliseconds.
            var claimed = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddDays(-daysAgo));
            PlayFabStandIn.SetReadOnlyData(playFabId, "dailyRevard", claimed.ToString());
            PlayFabStandIn.SetReadOnlyData(playFabId, "dailyRevardIndex", claimedIndex);
            if (premium)
            {
                // Premium expiring a day from now counts as active.
                var inADay = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddDays(1));
                PlayFabStandIn.SetReadOnlyData(playFabId, PlayFabPremiumCtrl.CODE_PREMIUM_TIME, inADay.ToString());
            }
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            // The id is returned so callers can write more read-only data for the same player.
            return playFabId;
        }
    }
}
