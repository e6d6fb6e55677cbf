using Core;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests.Match
{
    public class InGameTimeTests
    {
        /// <summary>The scene's match timer takes the server's time and runs on; later corrections only past 2 s of drift.</summary>
        [Fact]
        public void ServerTimeIsTakenAndSmallDriftIsKept()
        {
            TestWorld.Reset();
            MatchWorld.Enter();
            // The scene's time object: timer started, not overtime, server time.
            MatchWorld.SpawnSceneObject(2, 52, w => { w.Write(true); w.Write(false); w.Write(30f); });
            var time = Client.Game.Data.ModeData.TimeController.InGameTime;
            Assert.True(time.IsTimerStarted);
            Assert.False(time.IsOvertime);
            Assert.InRange(time.TotalGameTime, 30f, 30.2f);

            // Deltas carrying only the server time (third variable).
            var timeObject = ClientScene.FindLocalObject(new NetworkInstanceId(52));
            MatchWorld.Update(timeObject, w => { w.Write((byte)4); w.Write(31.5f); });
            Assert.InRange(time.TotalGameTime, 30f, 30.2f);
            MatchWorld.Update(timeObject, w => { w.Write((byte)4); w.Write(35f); });
            Assert.InRange(time.TotalGameTime, 35f, 35.1f);
            Assert.True(time.IsTimerStarted);
        }
    }
}
