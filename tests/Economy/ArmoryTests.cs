using System.Linq;
using UI.UGUI;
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
            TestWorld.Lobby();
            ArmoryPanel armory = null;

            Assert.Equal(0, TestWorld.Exceptions(() => armory = TestWorld.Open<ArmoryPanel>(PanelType.ArmoryPanel)));
            Assert.True(armory.gameObject.activeInHierarchy);
            Assert.Equal(new[] { "Gun-Hammer", "Gun-Sword" },
                armory.yourGuns.GetComponentsInChildren<WeaponUIHandler>(true).Select(button => button.GunId).OrderBy(id => id));
        }
    }
}
