using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class HealthAspectTests
    {
        private static HealthAspectConfig Health(float max)
        {
            var config = ScriptableObject.CreateInstance<HealthAspectConfig>();
            config.MaxHealth = new ComplexFloatData { BaseValue = max };
            return config;
        }

        /// <summary>The state the server syncs sets the health the client shows; a delta reads only its dirty fields.</summary>
        [Fact]
        public void SyncedStateSetsHealthAndDeltaReadsOnlyDirtyHealth()
        {
            TestWorld.Reset();
            var unit = MatchWorld.ObjectConfig("Unit", Health(100));
            MatchWorld.Enter(unit);
            var go = MatchWorld.Spawn(unit, 11, 1, w =>
            {
                // Smart-serialised values: MaxHealth, ChanceMissModificator, IsDealDamage, ExtraHealth.
                w.Write(200f); w.Write(0f); w.Write(true); w.Write(0f);
                w.Write(true); // aspect data follows
                w.Write(150f); // current health
            });
            var health = go.GetComponent<HealthAspect>();
            float changed = -1;
            health.OnHealthChange += v => changed = v;

            Assert.Equal(200f, health.MaxHealth.CurrentValue);
            Assert.Equal(150f, health.CurrentHealth);

            // Delta: empty smart mask, then the aspect mask with the health bit.
            MatchWorld.Update(go, w => { w.Write((byte)0); w.Write((byte)1); w.Write(40f); });
            Assert.Equal(40f, changed);

            // Delta without the health bit leaves health alone.
            MatchWorld.Update(go, w => { w.Write((byte)0); w.Write((byte)0); });
            Assert.Equal(40f, health.CurrentHealth);
            Assert.Equal(0.2f, health.HealthPercent, 3);
        }

        /// <summary>The death RPC, as the transport delivers it, names the killer from the objects container.</summary>
        [Fact]
        public void DeathRpcReportsTheKiller()
        {
            TestWorld.Reset();
            var unit = MatchWorld.ObjectConfig("Unit", Health(100), ScriptableObject.CreateInstance<DeathAspectConfig>());
            MatchWorld.Enter(unit);
            System.Action<UnityEngine.Networking.NetworkWriter> state = w =>
            {
                w.Write(100f); w.Write(0f); w.Write(true); w.Write(0f); w.Write(true); w.Write(100f);
                w.Write(false);
            };
            var victim = MatchWorld.Spawn(unit, 21, 1, state);
            MatchWorld.Spawn(unit, 22, 2, state);
            var death = victim.GetComponent<DeathAspect>();
            Core.Shared.GameLogic.GameObjects.IGameObject reportedKiller = null;
            death.OnDeath += (dead, by) => reportedKiller = by;

            Transport.Rpc(death, "RpcOnDeathWithKiller", w => w.WritePackedUInt32(22));

            Assert.True(death.IsDead);
            Assert.Equal(2, reportedKiller.UserId);
        }
    }
}
