using Core.Aspects.Configs.CaptureConfigs.Towers;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.BuildableObjects.Towers;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class BuildableTowersAreaAspectTests
    {
        /// <summary>The occupied tower places come from the spawn state, deltas add, the remove RPC takes away.</summary>
        [Fact]
        public void OccupiedNodesFollowStateDeltaAndRpc()
        {
            TestWorld.Reset();
            var config = MatchWorld.ObjectConfig("TowersArea", ScriptableObject.CreateInstance<BuildableTowersAreaAspectConfig>());
            MatchWorld.Enter(config);
            var go = MatchWorld.Spawn(config, 35, 0, w =>
            {
                w.Write(true);          // aspect data follows
                w.Write((byte)2); w.Write(3); w.Write(5);
            });
            var area = go.GetComponent<BuildableTowersAreaAspect>();

            MatchWorld.Update(go, w =>
            {
                w.Write((byte)1);       // occupied-nodes bit
                w.Write((byte)2); w.Write(5); w.Write(9);
            });
            Transport.Rpc(area, "RpcRemoveOccupiedNode", w => w.WritePackedUInt32(3));

            Assert.Equal(new[] { 5, 9 }, area.OccupiedNodesIndexes);
        }

        /// <summary>A delta without the occupied-nodes bit carries nothing for the list; the next aspect's delta still reads.</summary>
        [Fact]
        public void DeltaWithoutTheBitLeavesTheListAndTheStreamInStep()
        {
            TestWorld.Reset();
            var health = ScriptableObject.CreateInstance<HealthAspectConfig>();
            health.MaxHealth = new ComplexFloatData { BaseValue = 100 };
            var config = MatchWorld.ObjectConfig("TowersArea", ScriptableObject.CreateInstance<BuildableTowersAreaAspectConfig>(), health);
            MatchWorld.Enter(config);
            var go = MatchWorld.Spawn(config, 35, 0, w =>
            {
                w.Write(true); w.Write((byte)1); w.Write(4);
                w.Write(100f); w.Write(0f); w.Write(true); w.Write(0f); w.Write(true); w.Write(100f);
            });

            // The area's empty mask, then the health's delta with its health bit.
            MatchWorld.Update(go, w => { w.Write((byte)0); w.Write((byte)0); w.Write((byte)1); w.Write(40f); });

            Assert.Equal(new[] { 4 }, go.GetComponent<BuildableTowersAreaAspect>().OccupiedNodesIndexes);
            Assert.Equal(40f, go.GetComponent<HealthAspect>().CurrentHealth);
        }
    }
}
