using Assets.Scripts.UI.MiniMap.Indicators;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class InterpolationHelperTests
    {
        /// <summary>A minimap marker plays positions back a fixed delay behind, between the two points around that time.</summary>
        [Fact]
        public void MarkerMovesBetweenPointsAtTheDelayedTime()
        {
            TestWorld.Reset();
            var helper = new InterpolationHelper(Vector3.zero, 0.2f);

            FrameLoop.Run(6);
            helper.AddPoint(new Vector3(6, 0, 0));
            FrameLoop.Run(3);
            Assert.Equal(3f, helper.GetPosition().x, 2);

            FrameLoop.Run(6);
            Assert.Equal(6f, helper.GetPosition().x, 2);
        }
    }
}
