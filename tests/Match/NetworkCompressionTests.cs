/*
 * Checks that packing a direction into its XZ form and unpacking it brings back x and z to three
 * decimals, signs included, while y always comes back as zero.
 */
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class NetworkCompressionTests
    {
        /// <summary>The movement direction the control aspect sends packs x and z, signs included.</summary>
        [Theory]
        [InlineData(0.6f, -0.8f)]
        [InlineData(-0.6f, 0.8f)]
        [InlineData(-1f, -0.001f)]
        [InlineData(0f, 1f)]
        public void DirectionSurvivesPacking(float x, float z)
        {
            TestWorld.Reset();
            var decoded = new Vector3(x, 0.5f, z).EncodeDirectionVectorXZ().DecodeDirectionVectorXZ();

            Assert.Equal(x, decoded.x, 3);
            // The input y of 0.5 is left out by the XZ packing, so it decodes as exactly zero.
            Assert.Equal(0f, decoded.y);
            Assert.Equal(z, decoded.z, 3);
        }
    }
}
