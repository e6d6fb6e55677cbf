using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.ResultScreen;
using Core;
using Shared.UnityHelpers;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class SessionFinisherControllerTests
    {
        /// <summary>The server's finish RPC ends the match on the client, names the winners, turns the player's camera to the finish and, as time slows, shows the results panel with the mode's summary: the player's team won.</summary>
        [Fact]
        public void FinishRpcEndsTheMatchAndTheResultsShowTheWin()
        {
            TestWorld.Reset();
            var user = MatchWorld.UserObject();
            MatchWorld.Enter(user);
            var finisher = MatchWorld.SpawnMode(new short[0]).SessionFinisher;
            var player = MatchWorld.SpawnUser(user);
            Team winners = Team.NotSetted;
            finisher.OnGameFinished += team => winners = team;

            Transport.Rpc(finisher, "RpcSyncFinishState", w => w.Write((int)player.Team));

            Assert.True(finisher.IsGameFinished);
            Assert.Equal(player.Team, winners);
            Assert.Equal(ClientStatusType.StateGameFinished, Client.StatusManager.Status);
            Assert.Equal(GameState.State.FinisBoard, GameState.activeState);
            Assert.False(Core.Shared.GameLogic.Aspects.Visual.CameraVisualAspect.PlayerModeAvaileable);

            FrameLoop.Run(100);
            var panel = UIBattleManager.Instance.Panels.FinishGameResultsMainPanel;
            Assert.True(panel.gameObject.activeInHierarchy);
            var summary = (UnityEngine.UI.Text)TestWorld.Get(panel.GetComponentInChildren<GameResultsWaterDefence>(), "infoText");
            Assert.Contains(Localization.Get("finish_board_you_won"), summary.text);
        }
    }
}
