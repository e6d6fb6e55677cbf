using Core;
using Shared.UnityHelpers;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.SessionFinisher;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class SessionFinisherControllerTests
    {
        /// <summary>E17: the server's finish RPC ends the match on the client and names the winners.</summary>
        [Fact]
        public void FinishRpcEndsTheMatchWithTheWinners()
        {
            TestWorld.Reset();
            MatchWorld.Mode<DeathMatchMode>();
            var scene = new GameObject("SessionFinisher");
            scene.AddComponent<UnityEngine.Networking.NetworkIdentity>();
            var finisher = scene.AddComponent<SessionFinisherController>();
            MatchWorld.SpawnScene(scene, 5);
            Team winners = Team.NotSetted;
            finisher.OnGameFinished += team => winners = team;

            Transport.Rpc(finisher, "RpcSyncFinishState", w => w.Write((int)Team.Team1));

            Assert.True(finisher.IsGameFinished);
            Assert.Equal(Team.Team1, winners);
            Assert.Equal(ClientStatusType.StateGameFinished, Client.StatusManager.Status);
        }
    }
}
