using System;
using System.Linq;
using Core.Upgrades;
using SolleTia.CharacterUpgrades.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class UpgradesTests
    {
        [Fact]
        public void AnUpgradeTheServerDoesNotConfirmShowsTheErrorAndReleasesTheCaller()
        {
            TestWorld.Reset();
            SignedIn.Player("upgrades-device-1");
            var errorBlock = new GameObject("ErrorBlock");
            errorBlock.SetActive(false);
            var errorText = new GameObject("ErrorText").AddComponent<Text>();
            var helper = new UpgradesRequestHelper();
            helper.Initialize(errorBlock, errorText);

            var finished = 0;
            helper.BeginLearnCharacteristics("Life", "Hero-Tank", () => finished++);
            FrameLoop.Run(10);

            Assert.Equal(1, finished);
            Assert.True(errorBlock.activeSelf);
            Assert.Equal("ErrorOnUpgrade", errorText.text);
        }

        [Fact]
        public void EveryCharacteristicIdMapsBackToItsType()
        {
            var types = Enum.GetValues(typeof(CharacteristicType)).Cast<CharacteristicType>()
                .Where(t => t != CharacteristicType.NotSetted);
            foreach (var type in types)
            {
                var id = UpgradesHandler.GetCharacteristicId(type);
                Assert.False(string.IsNullOrEmpty(id), type.ToString());
                Assert.Equal(type, UpgradesHandler.GetCharacteristicType(id));
            }
        }
    }
}
