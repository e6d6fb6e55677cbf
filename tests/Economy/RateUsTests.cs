using System.Collections.Generic;
using RateUs;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class RateUsTests
    {
        [Fact]
        public void AfterAWonMatchTheRateUsWindowShowsAndReportsItsReasonThenTheRating()
        {
            TestWorld.Reset();
            // A player who has had this build a while: the delays of its first start have passed.
            PlayerPrefs.SetString("BuildVersionRateUs", Application.version);
            PlayerPrefs.SetFloat("BlockDataInYearRateUs", 0);
            PlayerPrefs.SetFloat("BlockDataShowRateUs", 0);
            TestWorld.SignIn();
            // The rate-us window of the menu's queue.
            var panel = Assert.Single(Resources.FindObjectsOfTypeAll<RateUsPanel>());
            var events = new List<string>();
            Application.LogCallback onLog = (text, stack, type) =>
            {
                if (text.StartsWith("AppMetrica: event rate_us"))
                {
                    events.Add(text);
                }
            };
            Application.logMessageReceived += onLog;
            try
            {
                RateUsManager.BestPlayer = false;
                RateUsManager.WinGame = true;
                Assert.Equal(WindowShowState.Active, panel.ShowState);
                panel.HidePressingExcellent();
                Assert.Equal(WindowShowState.Close, panel.ShowState);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }

            Assert.Equal(2, events.Count);
            Assert.Contains("\"show_reason\":\"min_player_level\"", events[0]);
            Assert.Contains("\"rate_result\":\"yes\"", events[1]);
        }
    }
}
