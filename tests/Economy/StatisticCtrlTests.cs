using System.Collections.Generic;
using System.Linq;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class StatisticCtrlTests
    {
        /// <summary>
        /// Collects the GameAnalytics events that the action logs, with their prefix cut off. The
        /// handler is removed in finally, so a failing action does not leave it listening during
        /// later tests.
        /// </summary>
        private static List<string> Analytics(System.Action action)
        {
            var events = new List<string>();
            Application.LogCallback onLog = (text, stack, type) =>
            {
                if (text.StartsWith("GameAnalytics: "))
                {
                    events.Add(text.Substring("GameAnalytics: ".Length));
                }
            };
            Application.logMessageReceived += onLog;
            try
            {
                action();
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
            return events;
        }

        [Fact]
        public void FirstLaunchIsReportedOncePerInstallAndALevelUpOnlyWhenTheLevelRises()
        {
            TestWorld.Reset();
            // Level thresholds are strings in title data, and sign-in reads them as ints.
            PlayFabStandIn.TitleData["LevelsExperience"] = "[\"0\",\"100\",\"300\",\"600\",\"1000\"]";
            var firstStart = Analytics(() => TestWorld.SignIn());
            Assert.Equal(new[] { 0, 100, 300, 600, 1000 }, LevelingSystem.Levels);

            // A second scene init of the same install reports InitScene but not FirstLaunch again.
            var nextStart = Analytics(StatisticCtrl.AccauntInitScene);
            Assert.Contains("design Account:FirstLaunch", firstStart);
            Assert.DoesNotContain("design Account:FirstLaunch", nextStart);
            Assert.Contains("design Account:InitScene", nextStart);

            // Rising from 2 to 3 completes Level-003, the new level padded to three digits.
            // Staying at 3 logs nothing.
            var levelUp = Analytics(() => StatisticCtrl.LogPlayerLevel(2, 3));
            var sameLevel = Analytics(() => StatisticCtrl.LogPlayerLevel(3, 3));
            Assert.Contains(levelUp, e => e.StartsWith("progression Complete") && e.Contains("Level-003"));
            Assert.Empty(sameLevel);
        }
    }
}
