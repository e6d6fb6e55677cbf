/*
 * Checks that a gunner's targets and firing state follow what the server sends. A target with
 * health is spawned first, so that its id can be found when the gunner's spawn state names it.
 * Firing is switched on by RPC. A later delta that clears only the ability-to-fire modifier must
 * switch firing off again.
 */
using Core.Configs.FireConfigs;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class FireControlAspectTests
    {
        /// <summary>A shooter's targets and firing come from the server; losing the ability to fire stops it.</summary>
        [Fact]
        public void FiringFollowsTheServerAndStopsWhenFiringIsTakenAway()
        {
            TestWorld.Reset();
            var health = ScriptableObject.CreateInstance<HealthAspectConfig>();
            health.MaxHealth = new ComplexFloatData { BaseValue = 10 };
            var target = MatchWorld.ObjectConfig("Target", health);
            var gunner = MatchWorld.ObjectConfig("Gunner", ScriptableObject.CreateInstance<FireControlAspectConfig>());
            MatchWorld.Enter(target, gunner);
            MatchWorld.Spawn(target, 52, 2, w =>
            {
                // The target's health state, with max health 10.
                w.Write(10f); w.Write(0f); w.Write(true); w.Write(0f); w.Write(false);
            });
            var go = MatchWorld.Spawn(gunner, 51, 1, w =>
            {
                w.Write(1f); w.Write(true); w.Write(true); w.Write(true); w.Write(false);
                w.Write(true);
                w.Write((byte)0);                 // active gun
                w.Write(false);                   // not firing
                // A count of 2, then two ids: 52 is the spawned target, and no object with id 99
                // is spawned, so only one target is expected.
                w.Write(2); w.Write(52u); w.Write(99u);
            });
            var fire = go.GetComponent<FireControlAspect>();
            Assert.Single(fire.Targets);

            Transport.Rpc(fire, "RpcSyncIsFiring", w => w.Write(true));
            Assert.True(fire.IsFiring);

            // Delta: only IsAbleFiringModificator (fourth synced value) turns false.
            MatchWorld.Update(go, w => { w.Write((byte)(1 << 3)); w.Write(false); });
            // No RPC is sent here; the delta alone must stop the firing for this assert to pass.
            Assert.False(fire.IsFiring);
        }
    }
}
