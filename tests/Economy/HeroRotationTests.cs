/*
 * Checks that the hero-rotation singleton takes its free heroes and switch time from the player's
 * saved read-only rotationInfo. A nextRotationTime still ahead is applied and announced once
 * through OnHeroRotationGetted; a past one brings no further announcement, and its time stays as
 * the switch time.
 */
using PlayFab.Internal;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class HeroRotationTests
    {
        [Fact]
        public void TheFreeHeroRotationComesFromTheSavedInfoAndIsNotAnnouncedOnceExpired()
        {
            TestWorld.Reset();
            var playFabId = TestWorld.SignIn();
            var rotation = PlayFabHeroRotationCtrl.Instance;
            // A frame passes before the counter is attached, so only announcements caused by the
            // data written below are counted.
            FrameLoop.Run(1);
            var announced = 0;
            rotation.OnHeroRotationGetted += () => announced++;

            // nextRotationTime is in JavaScript milliseconds, one day past server time, so this
            // rotation is still current.
            var tomorrow = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddDays(1));
            PlayFabStandIn.SetReadOnlyData(playFabId, "rotationInfo", "{\"nextRotationTime\":" + tomorrow + ",\"heroes\":[\"Hero-Rogue\",\"Hero-Tank\"]}");
            PlayFabUserInfoCtrl.UpdateUserInfo();

            // The refresh must not replace the singleton, or the counting handler would be left on
            // a stale instance.
            Assert.Same(rotation, PlayFabHeroRotationCtrl.Instance);
            FrameLoop.Run(10);
            Assert.Equal(new[] { "Hero-Rogue", "Hero-Tank" }, rotation.RotationCharacters);
            Assert.Equal(1, announced);

            // An expired rotation asks the server for a new one; its empty answer announces nothing.
            var yesterday = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddDays(-1));
            PlayFabStandIn.SetReadOnlyData(playFabId, "rotationInfo", "{\"nextRotationTime\":" + yesterday + ",\"heroes\":[\"Hero-Mage\"]}");
            PlayFabUserInfoCtrl.UpdateUserInfo();

            Assert.Equal(1, announced);
            FrameLoop.Run(10);
            // The past expiry is kept as the switch time, with no fresh rotation replacing it.
            Assert.True(rotation.TimeToSwitchRotation < PlayFabCtrl.ServerTime);
        }
    }
}
