using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class NetworkObjectTests
    {
        /// <summary>E3: a spawn snapshot makes the object, starts its aspects and registers it by net id.</summary>
        [Fact]
        public void SpawnSnapshotRegistersTheObjectWithItsAspects()
        {
            TestWorld.Reset();
            var mode = MatchWorld.Mode<DeathMatchMode>();
            var health = ScriptableObject.CreateInstance<HealthAspectConfig>();
            health.MaxHealth = new ComplexFloatData { BaseValue = 250 };
            var unit = MatchWorld.ObjectConfig("Unit", health);
            MatchWorld.Configs(unit);

            var go = MatchWorld.Spawn(unit, 7, 3, w =>
            {
                w.Write(250f); w.Write(0f); w.Write(true); w.Write(0f);
                w.Write(false); // no aspect data: health stays where the started aspect put it
            });

            var registered = mode.ObjectsContainer.GetObject(7);
            Assert.NotNull(registered);
            Assert.Equal("Unit", go.name);
            Assert.Equal((short)3, registered.UserId);
            Assert.Equal(new Vector3(1, 0, 2), go.transform.position);
            Assert.Equal(250f, registered.GetActiveAspect<IHealthAspect>().CurrentHealth);
        }
    }
}
