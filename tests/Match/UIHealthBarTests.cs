/*
 * Spawns units that have health and a health visual aspect, then drives them with state deltas and
 * affector RPCs. The tests read the status bar's private parts to check the widths of the health
 * fill and its trailing fill, and how many affector icons the bar shows. The first test shows that
 * damage moves the fill at once and the trail over the next frames. The second shows that two
 * affectors of one config share a single icon until the last one leaves.
 */
using Assets.Scripts.UI.Healthbars;
using Core.GameLogic.Aspects.HealthAspects;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.HealthAspects;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class UIHealthBarTests
    {
        /// <summary>A spawned unit gets its status bar on the battle HUD, with no affector icon while it has no affector; a hit that the server syncs shows on the health bar at once, and the trailing fill follows.</summary>
        [Fact]
        public void DamageShowsAtOnceAndTheTrailCatchesUp()
        {
            TestWorld.Reset();
            var health = ScriptableObject.CreateInstance<HealthAspectConfig>();
            health.MaxHealth = new ComplexFloatData { BaseValue = 120 };
            var unit = MatchWorld.ObjectConfig("Unit", health, ScriptableObject.CreateInstance<HealthVisualAspectConfig>());
            MatchWorld.Enter(unit);
            var go = MatchWorld.Spawn(unit, 11, 1, w =>
            {
                // MaxHealth, ChanceMissModificator, IsDealDamage, ExtraHealth; then the current health.
                w.Write(120f); w.Write(0f); w.Write(true); w.Write(0f); w.Write(true); w.Write(120f);
            });
            var statusBar = (Component)TestWorld.Get(go.GetComponent<HealthVisualAspect>(), "statusBar");
            Assert.Empty(statusBar.GetComponentsInChildren<Assets.Scripts.UI.Healthbars.AffectorsIcon.UIAffectorIcon>());
            var bar = TestWorld.Get(statusBar, "healthBar");
            var progress = ((UnityEngine.UI.Image)TestWorld.Get(bar, "progressValue")).rectTransform;
            var trail = ((UnityEngine.UI.Image)TestWorld.Get(bar, "changedValue")).rectTransform;
            // The fill's width at 120 of 120 health; the later widths are checked as fractions of
            // it.
            float full = progress.sizeDelta.x;
            Assert.True(full > 0);

            // The float 30 is the new current health: 30 of 120 is a quarter, so the fill should
            // read full / 4 with no frame run.
            MatchWorld.Update(go, w => { w.Write((byte)0); w.Write((byte)1); w.Write(30f); });
            Assert.Equal(full / 4, progress.sizeDelta.x, 3);
            // Straight after the hit, the trail still shows the old, full health.
            Assert.Equal(full, trail.sizeDelta.x, 3);

            // Five frames are enough here for the trail to reach the fill's new width.
            FrameLoop.Run(5);
            Assert.Equal(full / 4, trail.sizeDelta.x, 3);
        }

        /// <summary>Two effects that share an icon show it once above the unit; it stays while one of them is still on and leaves with the last.</summary>
        [Fact]
        public void AnIconSharedByTwoEffectsStaysUntilTheLastLeaves()
        {
            TestWorld.Reset();
            var health = ScriptableObject.CreateInstance<HealthAspectConfig>();
            health.MaxHealth = new ComplexFloatData { BaseValue = 120 };
            var blinding = ScriptableObject.CreateInstance<Core.Shared.GameLogic.GameObjects.BlindingAffectorConfig>();
            blinding.IconAffector = ScriptableObject.CreateInstance<Core.Shared.Visual.IconAffectorConfig>();
            blinding.IconAffector.IconAffector = new Sprite { name = "Blind" };
            blinding.AffectorTags = new Core.Shared.GameLogic.GameObjects.AffectorTag[0];
            var unit = MatchWorld.ObjectConfig("Unit", health, ScriptableObject.CreateInstance<HealthVisualAspectConfig>(), ScriptableObject.CreateInstance<Core.GameLogic.Aspects.ReceiveAffectorAspectConfig>());
            MatchWorld.Enter(unit, blinding);
            var go = MatchWorld.Spawn(unit, 12, 1, w =>
            {
                w.Write(120f); w.Write(0f); w.Write(true); w.Write(0f); w.Write(true); w.Write(120f);
                w.Write(true); w.Write((byte)0);   // no affectors yet
            });
            var statusBar = (Component)TestWorld.Get(go.GetComponent<HealthVisualAspect>(), "statusBar");
            var affectors = go.GetComponent<Core.Shared.GameLogic.Aspects.ReceiveAffectorAspect>();
            uint blindingId = (uint)Core.SharedSingletons.ConfigsContainer.GetConfigNumber(blinding);
            // Counts the icons under the status bar at each call, so it always reflects the
            // current state.
            int Icons() => System.Linq.Enumerable.Count(statusBar.GetComponentsInChildren<Assets.Scripts.UI.Healthbars.AffectorsIcon.UIAffectorIcon>());

            // Two affectors of the same config with distinct hashes, 77 and 78, so neither is
            // dropped as a repeat.
            foreach (var hash in new uint[] { 77, 78 })
                Transport.Rpc(affectors, "RpcImposeAffector", w => { w.WritePackedUInt32(blindingId); w.WritePackedUInt32(hash); w.WritePackedUInt32(0); w.WritePackedUInt32(1); });
            // One icon for two affectors, because both come from the same config and share its
            // icon.
            Assert.Equal(1, Icons());

            Transport.Rpc(affectors, "RpcDisposeAffector", w => { w.WritePackedUInt32(blindingId); w.WritePackedUInt32(77); });
            // Hash 78 is still on after 77 leaves, so the icon stays.
            Assert.Equal(1, Icons());
            Transport.Rpc(affectors, "RpcDisposeAffector", w => { w.WritePackedUInt32(blindingId); w.WritePackedUInt32(78); });
            Assert.Equal(0, Icons());
        }
    }
}
