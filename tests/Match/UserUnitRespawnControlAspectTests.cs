/*
 * Spawns a user whose state says it is respawning with 3 seconds left and no unit. It runs frames
 * to see the countdown fall. Then the unit is spawned and the RPC names its net id, which ends the
 * respawn, fires OnUnitCreated and links the unit as the player object.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class UserUnitRespawnControlAspectTests
    {
        /// <summary>A user joining while dead counts down to respawn; the unit's arrival ends it.</summary>
        [Fact]
        public void RespawnCountsDownUntilTheUnitArrives()
        {
            TestWorld.Reset();
            var user = MatchWorld.ObjectConfig("User", ScriptableObject.CreateInstance<UserUnitRespawnControlConfig>());
            var hero = MatchWorld.ObjectConfig("Hero");
            MatchWorld.Enter(user, hero);
            var go = MatchWorld.Spawn(user, 41, 1, w =>
            {
                w.Write(true);
                w.Write("Hero");
                w.Write(0);                       // no stored deadlines
                w.Write(false);                   // no unit now
                w.Write(true); w.Write(3f);       // respawning, 3 s left
            });
            var respawn = go.GetComponent<UserUnitRespawnControlAspect>();
            Assert.True(respawn.IsRespawning);
            Assert.Null(respawn.GetDependentObject(UserUnitRespawnType.Player));

            // Thirty frames lower the countdown from 3 to about 2, one second in all.
            FrameLoop.Run(30);
            Assert.Equal(2f, respawn.NextRespawnTime, 1);

            bool created = false;
            respawn.OnUnitCreated += () => created = true;
            // The hero is spawned before the RPC so that net id 42 already points at a registered
            // object when it is named.
            MatchWorld.Spawn(hero, 42, 1, null);
            Transport.Rpc(respawn, "RpcSetUnitNetworkId", w => w.WritePackedUInt32(42));

            Assert.True(created);
            Assert.False(respawn.IsRespawning);
            // The linked unit carries user id 1, the id it was spawned with.
            Assert.Equal(1, respawn.GetDependentObject(UserUnitRespawnType.Player).UserId);
        }
    }
}
