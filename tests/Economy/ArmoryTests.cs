using System.Linq;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class ArmoryTests
    {
        /// <summary>
        /// D9: the armory, opened from the lobby, shows a button for each gun the player holds.
        /// </summary>
        [Fact]
        public void TheArmoryOpenedFromTheLobbyShowsTheGunsThePlayerHolds()
        {
            TestWorld.Menu();
            TutorialManager.FinishTutorialPart(TutorialType.TutorialIntro);
            TutorialManager.FinishTutorialPart(TutorialType.TutorialCombat);
            TestWorld.PickHero();
            var exceptions = 0;
            Application.LogCallback onLog = (text, stack, type) => exceptions += type == LogType.Exception ? 1 : 0;
            Application.logMessageReceived += onLog;
            try
            {
                var armory = TestWorld.Open<ArmoryPanel>(PanelType.ArmoryPanel);

                Assert.True(armory.gameObject.activeInHierarchy);
                Assert.Equal(new[] { "Gun-Hammer", "Gun-Sword" },
                    armory.yourGuns.GetComponentsInChildren<WeaponUIHandler>(true).Select(button => button.GunId).OrderBy(id => id));
                Assert.Equal(0, exceptions);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
        }
    }
}
