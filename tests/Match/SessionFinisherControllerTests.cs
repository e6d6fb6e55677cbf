using Core;
using Shared.UnityHelpers;
using Xunit;

namespace Game.Tests.Match
{
    public class SessionFinisherControllerTests
    {
        /// <summary>E17: the server's finish RPC ends the match on the client, names the winners and starts the finish board.</summary>
        [Fact]
        public void FinishRpcEndsTheMatchWithTheWinners()
        {
            TestWorld.Reset();
            MatchWorld.Enter();
            var finisher = MatchWorld.SpawnMode(new short[0]).SessionFinisher;
            Team winners = Team.NotSetted;
            finisher.OnGameFinished += team => winners = team;

            Transport.Rpc(finisher, "RpcSyncFinishState", w => w.Write((int)Team.Team1));

            Assert.True(finisher.IsGameFinished);
            Assert.Equal(Team.Team1, winners);
            Assert.Equal(ClientStatusType.StateGameFinished, Client.StatusManager.Status);
            Assert.Equal(GameState.State.FinisBoard, GameState.activeState);
        }
    }
}
