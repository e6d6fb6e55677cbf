using Xunit;

namespace Game.Tests.Match
{
    public class InGameModeTests
    {
        /// <summary>E18: the mode counts each user's spawned objects by config; an object the level lists no limit for can't be bought, and an unknown user gets no slot.</summary>
        [Fact]
        public void ModeCountsEachUsersObjectsAndGivesNoSlotWithoutALimit()
        {
            TestWorld.Reset();
            var tower = MatchWorld.ObjectConfig("Tower");
            var wall = MatchWorld.ObjectConfig("Wall");
            MatchWorld.Enter();
            var mode = MatchWorld.SpawnMode(new short[] { 1, 2 });
            MatchWorld.Configs(tower, wall);
            MatchWorld.Spawn(tower, 81, 1, null);
            MatchWorld.Spawn(tower, 82, 1, null);
            MatchWorld.Spawn(wall, 83, 2, null);

            Assert.Equal(2, mode.ObjectsContainer.GetObjectCount(tower, 1));
            Assert.Equal(0, mode.ObjectsContainer.GetObjectCount(tower, 2));
            Assert.Equal(1, mode.ObjectsContainer.GetObjectCount(wall, 2));
            Assert.NotNull(mode.GetUsersData(2));
            Assert.Null(mode.GetUsersData(3));
            Assert.False(mode.IsHasFreeSlot(tower, 2));
            Assert.False(mode.IsHasFreeSlot(wall, 3));
        }
    }
}
