/*
 * Checks how a capturable point handles a change of owner. A point with team and capture aspects
 * is spawned already held by team 0 with a full bar. A handler is hooked to the loss event, and
 * then the owner-change RPC arrives, switching the owner to team 1. The test asserts the reported
 * loser, the new owner, the captured flag and the capture percent.
 */
using Core;
using Core.Aspects.Configs.CaptureConfigs;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class CapturablePointAspectTests
    {
        /// <summary>A point joins captured by its team; the owner-change RPC reports the loss and empties the bar.</summary>
        [Fact]
        public void JoinedCapturedPointIsLostToTheOtherTeam()
        {
            TestWorld.Reset();
            var capture = ScriptableObject.CreateInstance<CapturablePointAspectConfig>();
            capture.NecessaryCaptureValue = 100;
            var point = MatchWorld.ObjectConfig("Point", ScriptableObject.CreateInstance<TeamAspectConfig>(), capture);
            MatchWorld.Enter(point);
            var go = MatchWorld.Spawn(point, 31, 0, w =>
            {
                // A true, then the owning team's byte.
                w.Write(true); w.Write((byte)Team.Team0);            // team aspect
                w.Write(100f);                                       // captured value
                w.Write(true);
                w.Write(false); w.Write(true); w.Write(1.5f); w.Write((byte)0); w.Write((int)Team.Team0);
            });
            var aspect = go.GetComponent<CapturablePointAspect>();
            Assert.True(aspect.IsCaptured);
            Assert.Equal(Team.Team0, aspect.PointTeam);
            // A captured value of 100 over a NecessaryCaptureValue of 100 gives a percent of 1.
            Assert.Equal(1f, aspect.GetCapturePercent);
            Team lost = Team.NotSetted;
            // The handler records the team passed to OnLoosed, so the test can check it is the
            // former owner.
            aspect.OnLoosed += team => lost = team;

            // Two packed unsigned ints: first the old owner, which the event must report, then the
            // new owner, which PointTeam must take.
            Transport.Rpc(aspect, "RpcTeamOwnerChanged", w => { w.WritePackedUInt32((byte)Team.Team0); w.WritePackedUInt32((byte)Team.Team1); });

            Assert.Equal(Team.Team0, lost);
            Assert.Equal(Team.Team1, aspect.PointTeam);
            Assert.False(aspect.IsCaptured);
            // The percent drops to 0 even though team 1 now owns the point.
            Assert.Equal(0f, aspect.GetCapturePercent);
        }
    }
}
