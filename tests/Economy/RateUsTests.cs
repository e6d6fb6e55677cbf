using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.ResultScreen;
using Core;
using Game.Tests.Match;
using RateUs;
using Shared.UnityHelpers;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class RateUsTests
    {
        /// <summary>
        /// A player who has had this build a while goes back to the lobby after a lost match: no
        /// rate-us window; after a won one, the window queue shows it, and its "excellent" button
        /// closes it and reports the rating.
        /// </summary>
        [Fact]
        public void AfterAWonMatchTheLobbyShowsTheRateUsWindowAndAfterALostOneNot()
        {
            var lost = BackInTheLobbyAfterAMatch(false);
            Assert.True(WindowManager.GetWindow<MatchGamePanel>().gameObject.activeInHierarchy);
            Assert.False(lost.gameObject.activeInHierarchy);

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
                var won = BackInTheLobbyAfterAMatch(true);
                Assert.True(won.gameObject.activeInHierarchy);
                won.HidePressingExcellent();
                Assert.False(won.gameObject.activeInHierarchy);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }

            Assert.Contains("\"show_reason\":\"min_player_level\"", events.First());
            Assert.Contains("\"rate_result\":\"yes\"", events.Last());
        }

        /// <summary>
        /// The program run from its start: a player past the intro and the first battle, whose first
        /// start of this build is long past, takes a hero in the menu and searches for a game; once the
        /// match has started the server finishes it (the player's team wins, or the other), and once
        /// the results show, their back button leaves for the menu. Returns the rate-us window of the
        /// menu that shows then.
        /// </summary>
        private static RateUsPanel BackInTheLobbyAfterAMatch(bool won)
        {
            TestWorld.Reset();
            PlayerPrefs.SetString("BuildVersionRateUs", Application.version);
            PlayerPrefs.SetFloat("BlockDataInYearRateUs", 0);
            PlayerPrefs.SetFloat("BlockDataShowRateUs", 0);
            var user = MatchWorld.UserObject();
            GameServerStandIn.LocalGameServer.Start();
            global::Start.Program.GameConfigs.Add(user);

            Action play = null;
            play = () =>
            {
                PlayFabCtrl.onLoadBasic -= play;
                TutorialManager.FinishTutorialPart(TutorialType.TutorialIntro);
                TutorialManager.FinishTutorialPart(TutorialType.TutorialCombat);
                Client.UnityNetworkController.CustomNetworkManager.spawnPrefabs.Add(MatchWorld.Prefab(user));
                SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                    TestWorld.Widget<UnityEngine.UI.Button>(WindowManager.GetWindow<CharacterSelectionPanel>(), "PickButton").onClick.Invoke(), 1f);
                SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() => Client.MatchmakingController.StartMatchmake(), 3f);
            };
            var stage = 0;
            Action match = () =>
            {
                if (stage == 0 && Client.StatusManager.Status == ClientStatusType.StateGameStarted)
                {
                    stage = -1;
                    var finisher = MatchWorld.SpawnMode(new short[0]).SessionFinisher;
                    var player = MatchWorld.SpawnUser(user);
                    Transport.Rpc(finisher, "RpcSyncFinishState", w => w.Write((int)(won == (player.Team == Team.Team0) ? Team.Team0 : Team.Team1)));
                    stage = 1;
                }
                var results = stage == 1 ? UIBattleManager.Instance.Panels.FinishGameResultsMainPanel : null;
                if (results != null && results.GetComponentInChildren<GameResultsPanel>() != null)
                {
                    stage = 2;
                    results.OnClickBackButton();
                }
            };
            PlayFabCtrl.onLoadBasic += play;
            FrameLoop.FrameStarted += match;
            try
            {
                global::Start.Program.Run(800);
            }
            finally
            {
                FrameLoop.FrameStarted -= match;
                global::Start.Program.GameConfigs.Clear();
            }
            Assert.Equal(2, stage);
            return Assert.Single(Resources.FindObjectsOfTypeAll<RateUsPanel>());
        }
    }
}
