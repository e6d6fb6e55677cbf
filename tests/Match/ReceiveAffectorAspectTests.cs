using System.Collections.Generic;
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
        /// An affector whose config tells the client when it starts and ends on its target.
        /// </summary>
        public class TellingAffectorConfig : BlindingAffectorConfig, IAffectorClientCallback
        {
            public readonly List<string> Told = new List<string>();

            public void OnStartAtClient(IGameObject target)
            {
                Told.Add("start");
            }

            public void OnEndAtClient(IGameObject target)
            {
                Told.Add("end");
            }
        }

        private static void Call(ReceiveAffectorAspect aspect, string rpc, params uint[] args)
        {
            Transport.Rpc(aspect, rpc, w => { foreach (var arg in args) w.WritePackedUInt32(arg); });
        }

        /// <summary>Affectors on a unit come with its state and by RPC, stack once per hash, and leave by RPC; a config that tells the client hears of the start and the end.</summary>
        [Fact]
        public void AffectorsArriveStackByHashAndLeave()
        {
            TestWorld.Reset();
            var blinding = ScriptableObject.CreateInstance<BlindingAffectorConfig>();
            var unit = MatchWorld.ObjectConfig("Unit", ScriptableObject.CreateInstance<ReceiveAffectorAspectConfig>());
            var telling = ScriptableObject.CreateInstance<TellingAffectorConfig>();
            MatchWorld.Enter(unit, blinding, telling);
            var configs = Core.SharedSingletons.ConfigsContainer;
            int blindingId = configs.GetConfigNumber(blinding);
            var go = MatchWorld.Spawn(unit, 61, 1, w =>
            {
                w.Write(true);
                w.Write((byte)1);
                w.Write(blindingId); w.Write(77); w.Write(0u); w.Write(2);
            });
            var affectors = go.GetComponent<ReceiveAffectorAspect>();
            IAffector added = null;
            affectors.OnAddAffector += a => added = a;

            Call(affectors, "RpcImposeAffector", (uint)blindingId, 77, 0, 1);
            Assert.Null(added);
            Call(affectors, "RpcImposeAffector", (uint)blindingId, 78, 0, 1);
            Assert.Equal(78, added.AffectorHash);
            Assert.Equal(2, affectors.CountOfAffectors(blinding));

            Call(affectors, "RpcDisposeAffector", (uint)blindingId, 77);
            Call(affectors, "RpcDisposeAffector", (uint)blindingId, 78);
            Assert.Equal(0, affectors.CountOfAffectors(blinding));
            Assert.Empty(affectors.AffectorsEnumerable);

            // An affector whose config tells the client is told of its start when it comes, and of its end when it leaves.
            int tellingId = configs.GetConfigNumber(telling);
            Call(affectors, "RpcImposeAffector", (uint)tellingId, 80, 0, 1);
            Assert.Equal(new[] { "start" }, telling.Told);
            Call(affectors, "RpcDisposeAffector", (uint)tellingId, 80);
            Assert.Equal(new[] { "start", "end" }, telling.Told);
        }
    }
}
