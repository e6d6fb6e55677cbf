using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class EquipmentTests
    {
        [Fact]
        public void ASavedLoadoutComesBackFromTheBackEndAfterSigningInAgain()
        {
            TestWorld.Menu();
            var none = new string[0];
            EquipmentManager.SetNewEquipments(new Equipment("Hero-Tank", "map-1", new[] { "Tower-1" }, none,
                none, none, none, none, new[] { "CI-Heal" }, none));

            bool? saved = null;
            EquipmentManager.Save(ok => saved = ok);
            FrameLoop.Run(3);
            Assert.True(saved);

            var panel = TestWorld.SignOut();
            Assert.True(string.IsNullOrEmpty(EquipmentManager.SelectedCharacterId));
            panel.OnExistDeviceIdLogin();
            FrameLoop.Run(30);
            // The hero the player picks; its loadout is read from what was saved.
            PlayFabEquipmentCtrl.SelectedCharacter = "Hero-Tank";
            EquipmentManager.Load();
            FrameLoop.Run(3);

            Assert.True(PlayFabEquipmentCtrl.Loaded);
            Assert.Equal("Hero-Tank", EquipmentManager.SelectedCharacterId);
            Assert.Equal("map-1", EquipmentManager.SelectedMapId);
            Assert.Equal(new[] { "Tower-1" }, EquipmentManager.Towers);
            Assert.Equal(new[] { "CI-Heal" }, EquipmentManager.ConsumableItems);
        }
    }
}
