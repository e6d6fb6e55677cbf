using Assets.Scripts.UI.Healthbars;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Match
{
    public class UIHealthBarTests
    {
        private static Image Fill(string name)
        {
            var image = new GameObject(name).AddComponent<Image>();
            image.rectTransform.sizeDelta = Vector2.zero;
            return image;
        }

        /// <summary>E15: a hit shows on the health bar at once; the trailing fill follows after its delay.</summary>
        [Fact]
        public void DamageShowsAtOnceAndTheTrailCatchesUp()
        {
            TestWorld.Reset();
            var go = new GameObject("HealthBar");
            go.SetActive(false);
            var bar = go.AddComponent<UIHealthBar>();
            var progress = Fill("Progress");
            var trail = Fill("Trail");
            var tile = new TiledSpriteSettings();
            TestWorld.Set(tile, "width", 10f);
            TestWorld.Set(tile, "value", 100f);
            TestWorld.Set(bar, "sprites", new[] { tile });
            TestWorld.Set(bar, "progressValue", progress);
            TestWorld.Set(bar, "changedValue", trail);
            TestWorld.Set(bar, "progressWidth", 200f);
            TestWorld.Set(bar, "changesHiddingSpeed", 0.5f);
            TestWorld.Set(bar, "changesHiddingDelay", 0.2f);
            go.SetActive(true);
            bar.Initialize(120);
            bar.SetValue(120, 120, true);
            float full = progress.rectTransform.sizeDelta.x;
            Assert.Equal(12f, full, 3); // 120 health at 100 per 10-wide tile

            FrameLoop.Run(1);
            bar.SetValue(30, 120);
            FrameLoop.Run(3);
            Assert.Equal(full / 4, progress.rectTransform.sizeDelta.x, 3);
            Assert.Equal(full, trail.rectTransform.sizeDelta.x, 3);

            FrameLoop.Run(60);
            Assert.Equal(full / 4, trail.rectTransform.sizeDelta.x, 3);
        }
    }
}
