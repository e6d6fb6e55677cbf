using Core;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class FogOfWarFaderTests
    {
        /// <summary>A unit that the server says the player's team no longer sees fades: an enemy fades out within a fraction of a second and its renderer turns off; an ally stays partly seen.</summary>
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void UnitLeftInTheFogFadesOutUnlessItIsAnAlly(bool enemy, bool staysSeen)
        {
            TestWorld.Reset();
            // The unit's look, as the game's content gives it: a body with a renderer, a prefab kept
            // out of the scenes.
            var body = new GameObject("Body");
            body.SetActive(false);
            Object.DontDestroyOnLoad(body);
            body.AddComponent<MeshRenderer>();
            var visual = ScriptableObject.CreateInstance<SimpleVisualAspectConfig>();
            visual.ObjectsForInstantiate = new[] { body };
            visual.IsFogOfWarActive = true;
            var unit = MatchWorld.ObjectConfig("Unit", ScriptableObject.CreateInstance<TeamAspectConfig>(), ScriptableObject.CreateInstance<FogOfWarActorAspectConfig>());
            TestWorld.Set(unit, "ClientAspectsConfigs", new[] { new AspectsConfigContainer { IsStarted = true, AspectConfig = visual } });
            MatchWorld.Enter(unit);
            var ours = Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;
            var theirs = ours == Team.Team0 ? Team.Team1 : Team.Team0;
            var go = MatchWorld.Spawn(unit, 61, 2, w =>
            {
                w.Write(true); w.Write((byte)(enemy ? theirs : ours));
                // Not invisible; seen by the player's team.
                w.Write(false); w.Write(true); w.Write(1 << (int)ours);
            });
            var renderer = go.GetComponentInChildren<MeshRenderer>();
            FrameLoop.Run(5);
            Assert.True(renderer.enabled);

            // Seen by the other team only.
            MatchWorld.Update(go, w => { w.Write((byte)0); w.Write((byte)0); w.Write((byte)1); w.Write(1 << (int)theirs); });
            Assert.True(renderer.enabled);
            FrameLoop.Run(15);
            Assert.Equal(staysSeen, renderer.enabled);
        }
    }
}
