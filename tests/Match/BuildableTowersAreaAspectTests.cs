using Core.Aspects.Configs.CaptureConfigs.Towers;
using Core.Shared.GameLogic.Aspects.BuildableObjects.Towers;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class BuildableTowersAreaAspectTests
    {
        private static BuildableTowersAreaAspect Area()
        {
            var area = new GameObject("TowersArea").AddComponent<BuildableTowersAreaAspect>();
            area.Initialize(null, ScriptableObject.CreateInstance<BuildableTowersAreaAspectConfig>());
            return area;
        }

        /// <summary>E8: the occupied tower places come from the spawn state, deltas add, the remove RPC takes away.</summary>
        [Fact]
        public void OccupiedNodesFollowStateDeltaAndRpc()
        {
            TestWorld.Reset();
            MatchWorld.Enter();
            var config = MatchWorld.ObjectConfig("TowersArea", ScriptableObject.CreateInstance<BuildableTowersAreaAspectConfig>());
            MatchWorld.Configs(config);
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

        /// <summary>A delta without the occupied-nodes bit carries nothing for the list; the next delta still reads.</summary>
        [Fact]
        public void DeltaWithoutTheBitLeavesTheListAndTheStreamInStep()
        {
            TestWorld.Reset();
            var area = Area();
            area.OnDeserialize(Transport.Read(w => { w.Write(true); w.Write((byte)1); w.Write(4); }), true);

            var writer = new UnityEngine.Networking.NetworkWriter();
            writer.Write((byte)0);
            writer.Write((byte)1); writer.Write((byte)1); writer.Write(6);
            var reader = new UnityEngine.Networking.NetworkReader(writer);
            area.OnDeserialize(reader, false);
            Assert.Equal(new[] { 4 }, area.OccupiedNodesIndexes);
            area.OnDeserialize(reader, false);

            Assert.Equal(new[] { 4, 6 }, area.OccupiedNodesIndexes);
        }
    }
}
