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
            TestWorld.Reset();
            PlayFabEquipmentCtrl.OnLogOut();
            EquipmentManager.OnLogOut();
            SignedIn.Player("equipment-device-1");
            new GameObject("TalentsBuffManager").AddComponent<TalentsBuffManager>();
            var none = new string[0];
            EquipmentManager.SetNewEquipments(new Equipment("Hero-Tank", "map-1", new[] { "Tower-1" }, none,
                none, none, none, none, new[] { "CI-Heal" }, none));

            bool? saved = null;
            EquipmentManager.Save(ok => saved = ok);
            FrameLoop.Run(10);
            Assert.True(saved);

            PlayFabEquipmentCtrl.OnLogOut();
            EquipmentManager.OnLogOut();
            Assert.True(string.IsNullOrEmpty(EquipmentManager.SelectedCharacterId));
            SignedIn.Player("equipment-device-1");
            PlayFabEquipmentCtrl.SelectedCharacter = "Hero-Tank";
            EquipmentManager.Load();

            Assert.True(PlayFabEquipmentCtrl.Loaded);
            FrameLoop.Run(10);
            Assert.Equal("Hero-Tank", EquipmentManager.SelectedCharacterId);
            Assert.Equal("map-1", EquipmentManager.SelectedMapId);
            Assert.Equal(new[] { "Tower-1" }, EquipmentManager.Towers);
            Assert.Equal(new[] { "CI-Heal" }, EquipmentManager.ConsumableItems);
        }
    }
}
