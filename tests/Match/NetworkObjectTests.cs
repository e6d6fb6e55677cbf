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
        /// <summary>A spawn snapshot makes the object, starts its aspects and registers it by net id, with no error logged; the part of an aspect that its prefab holds but its config leaves out is read past.</summary>
        [Fact]
        public void SpawnSnapshotRegistersTheObjectWithItsAspects()
        {
            TestWorld.Reset();
            var health = ScriptableObject.CreateInstance<HealthAspectConfig>();
            health.MaxHealth = new ComplexFloatData { BaseValue = 250 };
            var unit = MatchWorld.ObjectConfig("Unit", ScriptableObject.CreateInstance<TeamAspectConfig>(), health);
            MatchWorld.Prefab(unit);
            // The prefab also holds a team aspect, before the health, that this unit's config leaves out.
            TestWorld.Set(unit, "AspectsConfigs", new[] { new AspectsConfigContainer { IsStarted = true, AspectConfig = health } });
            MatchWorld.Enter(unit);
            var mode = Core.Client.Game.Data.ModeData;

            GameObject go = null;
            Assert.Equal(0, TestWorld.Exceptions(() => go = MatchWorld.Spawn(unit, 7, 3, w =>
            {
                w.Write(false); // the team aspect that the unit leaves out: no aspect data
                w.Write(250f); w.Write(0f); w.Write(true); w.Write(0f);
                w.Write(false); // no aspect data: health stays where the started aspect put it
            }), LogType.Error));

            var registered = mode.ObjectsContainer.GetObject(7);
            Assert.NotNull(registered);
            Assert.Equal("Unit", go.name);
            Assert.Equal((short)3, registered.UserId);
            Assert.Equal(new Vector3(1, 0, 2), go.transform.position);
            Assert.Equal(250f, registered.GetActiveAspect<IHealthAspect>().CurrentHealth);
            Assert.Equal(250f, registered.GetActiveAspect<IHealthAspect>().MaxHealth.CurrentValue);
        }

        /// <summary>The owner message makes the user's object this client's player, with authority; others stay the server's.</summary>
        [Fact]
        public void OwnerMessageGivesTheLocalPlayerAndAuthority()
        {
            TestWorld.Reset();
            var user = MatchWorld.ObjectConfig("User", ScriptableObject.CreateInstance<UserUnitRespawnControlConfig>());
            MatchWorld.Enter(user);
            var mode = Core.Client.Game.Data.ModeData;
            System.Action<UnityEngine.Networking.NetworkWriter> state = w =>
            {
                w.Write(true); w.Write("Hero"); w.Write(0); w.Write(false); w.Write(false);
            };
            var mine = MatchWorld.Spawn(user, 43, 1, state);
            var other = MatchWorld.Spawn(user, 44, 2, state);

            MatchWorld.Own(mine);

            var identity = mine.GetComponent<UnityEngine.Networking.NetworkIdentity>();
            Assert.True(identity.isLocalPlayer);
            Assert.True(identity.hasAuthority);
            Assert.True(mode.ObjectsContainer.GetObject(43).BelongsToUser);
            Assert.False(other.GetComponent<UnityEngine.Networking.NetworkIdentity>().hasAuthority);
            Assert.False(mode.ObjectsContainer.GetObject(44).BelongsToUser);
        }
    }
}
