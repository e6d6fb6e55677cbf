using Core.FogOfWar.Faders;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class FogOfWarFaderTests
    {
        private static void RunFrames(IFaderElement fader, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                FrameLoop.RunFrame();
                fader.Update(false);
            }
        }

        /// <summary>E12: a unit that goes into the fog fades out over half a second and its renderer turns off.</summary>
        [Fact]
        public void EnemyInFogFadesOutAndItsRendererTurnsOff()
        {
            TestWorld.Reset();
            var unit = new GameObject("Unit");
            var renderer = unit.AddComponent<MeshRenderer>();
            var fader = new FogOfWarFader();
            fader.Initialize(unit.transform);

            fader.UpdateFadeState(false, true);
            RunFrames(fader, 5);
            Assert.True(renderer.enabled);
            RunFrames(fader, 12);

            Assert.False(renderer.enabled);
        }

        /// <summary>A faded ally stays partly seen; hiding wins over that at once.</summary>
        [Fact]
        public void FadedAllyStaysVisibleUntilHidden()
        {
            TestWorld.Reset();
            var unit = new GameObject("Unit");
            var renderer = unit.AddComponent<MeshRenderer>();
            var fader = new FogOfWarFader();
            fader.Initialize(unit.transform);

            fader.UpdateFadeState(true, true);
            RunFrames(fader, 30);
            Assert.True(renderer.enabled);

            fader.Hide = true;
            fader.Update(false);
            Assert.False(renderer.enabled);
        }
    }
}
