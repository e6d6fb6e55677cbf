/*
 * Captures the analytics and profile lines that sign-in, scene initialization and level changes
 * write to the Unity log, then checks which events appear. Each step builds on the state left by
 * the one before it: the first sign-in, the second initialization, the level reports, and finally
 * a reset start whose profile values are read back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class StatisticCtrlTests
    {
        /// <summary>
        /// Returns every log message written while action runs that begins with prefix, with the
        /// prefix cut off. For example, "GameAnalytics: design Account:InitScene" becomes "design
        /// Account:InitScene".
        /// </summary>
        private static List<string> Analytics(System.Action action, string prefix = "GameAnalytics: ")
        {
            var events = new List<string>();
            Application.LogCallback onLog = (text, stack, type) =>
            {
                if (text.StartsWith(prefix))
                {
                    events.Add(text.Substring(prefix.Length));
                }
            };
            Application.logMessageReceived += onLog;
            try
            {
                action();
            }
            finally
            {
                // Unsubscribing in finally means a throwing action cannot leave the handler
                // attached, where it would keep collecting lines from later steps.
                Application.logMessageReceived -= onLog;
            }
            return events;
        }

        [Fact]
        public void FirstLaunchIsReportedOncePerInstallAndALevelUpOnlyWhenTheLevelRises()
        {
            TestWorld.Reset();
            PlayFabStandIn.TitleData["LevelsExperience"] = "[\"0\",\"100\",\"300\",\"600\",\"1000\"]";
            var firstStart = Analytics(() => TestWorld.SignIn());
            Assert.Equal(new[] { 0, 100, 300, 600, 1000 }, LevelingSystem.Levels);

            // A second scene initialization in the same run must report InitScene but not the
            // first launch again.
            var nextStart = Analytics(StatisticCtrl.AccauntInitScene);
            Assert.Contains("design Account:FirstLaunch", firstStart);
            Assert.DoesNotContain("design Account:FirstLaunch", nextStart);
            Assert.Contains("design Account:InitScene", nextStart);

            var levelUp = Analytics(() => StatisticCtrl.LogPlayerLevel(2, 3));
            // An unchanged level, 3 to 3, must log nothing at all, so the list must stay empty.
            var sameLevel = Analytics(() => StatisticCtrl.LogPlayerLevel(3, 3));
            Assert.Contains(levelUp, e => e.StartsWith("progression Complete") && e.Contains("Level-003"));
            Assert.Empty(sameLevel);

            // The next launch, a new process with no profile bound yet, reports the player's level and
            // battles as they stand, not added once more to what the first launch reported.
            typeof(Core.Metrica.Metrica).GetField("ProfileIdSetted", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            FrameLoop.Reset();
            PlayFabStandIn.Reset();
            var profile = Analytics(() => TestWorld.SignIn(), "AppMetrica: profile ");
            Assert.Contains(profile, e => e.EndsWith(" level set 1"));
            Assert.Contains(profile, e => e.EndsWith(" battles set 0"));
        }
    }
}
