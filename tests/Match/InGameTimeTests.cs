using Core.Shared.GameLogic;
using Xunit;

namespace Game.Tests.Match
{
    public class InGameTimeTests
    {
        /// <summary>E16: the match timer takes the server's time, and later corrections only past 2 s of drift.</summary>
        [Fact]
        public void ServerTimeIsTakenAndSmallDriftIsKept()
        {
            TestWorld.Reset();
            var time = new InGameTime(null);

            // Initial state: timer started, not overtime, server time.
            time.OnDeserialize(Transport.Read(w => { w.Write(true); w.Write(false); w.Write(30f); }), true);
            Assert.True(time.IsTimerStarted);
            Assert.False(time.IsOvertime);
            Assert.Equal(30f, time.TotalGameTime);

            // Deltas carrying only the server time (third variable).
            time.OnDeserialize(Transport.Read(w => { w.Write((byte)4); w.Write(31.5f); }), false);
            Assert.Equal(30f, time.TotalGameTime);
            time.OnDeserialize(Transport.Read(w => { w.Write((byte)4); w.Write(35f); }), false);
            Assert.Equal(35f, time.TotalGameTime);
            Assert.True(time.IsTimerStarted);
        }
    }
}
