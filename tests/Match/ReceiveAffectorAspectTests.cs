using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class ReceiveAffectorAspectTests
    {
        /// <summary>
        /// Sends an RPC whose arguments are all packed uints.
        /// </summary>
        private static void Call(ReceiveAffectorAspect aspect, string rpc, params uint[] args)
        {
            Transport.Rpc(aspect, rpc, w => { foreach (var arg in args) w.WritePackedUInt32(arg); });
        }

        /// <summary>Affectors on a unit come with its state and by RPC, stack once per hash, and leave by RPC.</summary>
        [Fact]
        public void AffectorsArriveStackByHashAndLeave()
        {
            TestWorld.Reset();
            var blinding = ScriptableObject.CreateInstance<BlindingAffectorConfig>();
            var unit = MatchWorld.ObjectConfig("Unit", ScriptableObject.CreateInstance<ReceiveAffectorAspectConfig>());
            MatchWorld.Enter(unit, blinding);
            var configs = Core.SharedSingletons.ConfigsContainer;
            int blindingId = configs.GetConfigNumber(blinding);
            var go = MatchWorld.Spawn(unit, 61, 1, w =>
            {
                w.Write(true);
                // One affector in the state: the blinding config number and hash 77, followed by
                // two more fields.
                w.Write((byte)1);
                w.Write(blindingId); w.Write(77); w.Write(0u); w.Write(2);
            });
            var affectors = go.GetComponent<ReceiveAffectorAspect>();
            IAffector added = null;
            affectors.OnAddAffector += a => added = a;

            // Hash 77 already came with the state, so imposing it again adds nothing and raises no
            // event.
            Call(affectors, "RpcImposeAffector", (uint)blindingId, 77, 0, 1);
            Assert.Null(added);
            // A new hash of the same config, 78, stacks beside 77, which makes two.
            Call(affectors, "RpcImposeAffector", (uint)blindingId, 78, 0, 1);
            Assert.Equal(78, added.AffectorHash);
            Assert.Equal(2, affectors.CountOfAffectors(blinding));

            // Dispose goes by config and hash, and removing both hashes leaves none.
            Call(affectors, "RpcDisposeAffector", (uint)blindingId, 77);
            Call(affectors, "RpcDisposeAffector", (uint)blindingId, 78);
            Assert.Equal(0, affectors.CountOfAffectors(blinding));
            Assert.Empty(affectors.AffectorsEnumerable);
        }
    }
}
