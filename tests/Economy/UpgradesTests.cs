using System;
using System.Linq;
using Core.Upgrades;
using SolleTia.CharacterUpgrades.UI;
using UI.UGUI;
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
            TestWorld.SignIn();
            // A player past the intro and the first battle takes a hero; the lobby opens, and its hero's upgrade window.
            TestWorld.Lobby();
            var block = WindowManager.GetWindow<CharacterUpgradeBlock>();
            block.SetWindowActive(true, "Hero-Tank");
            FrameLoop.Run(2);
            var helper = block.RequestHelper;

            var finished = 0;
            helper.BeginLearnCharacteristics("Life", "Hero-Tank", () => finished++);
            FrameLoop.Run(3);

            Assert.Equal(1, finished);
            Assert.True(TestWorld.Widget<Transform>(block, "playFabErrorBlock").gameObject.activeSelf);
            Assert.Equal("ErrorOnUpgrade", TestWorld.Widget<Text>(block, "playFabErrorText").text);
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
