using System.Collections.Generic;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameModes.UsersData;
using Xunit;

namespace Game.Tests.Match
{
    public class InGameModeTests
    {
        /// <summary>E18: the mode's per-user limit on bought objects counts that user's objects only; unlisted objects and unknown users get no slot.</summary>
        [Fact]
        public void FreeSlotFollowsThePerUserLimit()
        {
            TestWorld.Reset();
            var tower = MatchWorld.ObjectConfig("Tower");
            var wall = MatchWorld.ObjectConfig("Wall");
            var mode = MatchWorld.Mode<CapturedPointsMode>(m =>
            {
                TestWorld.Set(m, "limitiveItemsByType", new List<LimitiveObjectsMaxCountInfo>
                {
                    new LimitiveObjectsMaxCountInfo { BuyableObjectConfig = tower, MaxBuyableObjectCount = 2 },
                });
                m.UserDataNetworkHandler = m.gameObject.AddComponent<UsersDataNetworkHandler>();
            });
            mode.UserDataNetworkHandler.UsersDataContainer.AddPlayer(1, 0);
            mode.UserDataNetworkHandler.UsersDataContainer.AddPlayer(2, 0);
            MatchWorld.Configs(tower, wall);
            MatchWorld.Spawn(tower, 81, 1, null);
            Assert.True(mode.IsHasFreeSlot(tower, 1));
            MatchWorld.Spawn(tower, 82, 1, null);

            Assert.False(mode.IsHasFreeSlot(tower, 1));
            Assert.True(mode.IsHasFreeSlot(tower, 2));
            Assert.False(mode.IsHasFreeSlot(wall, 2));
            Assert.False(mode.IsHasFreeSlot(tower, 3));
        }
    }
}
