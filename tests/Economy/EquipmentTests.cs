using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using UI.UGUI;
using UnityEngine;
using UnityEngine.EventSystems;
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

        /// <summary>
        /// D9: the lobby's loadout screen shows the hero's own gun in its slot; the player drops another
        /// gun on it, and going back saves the changed loadout at the back end.
        /// </summary>
        [Fact]
        public void ALoadoutChangedOnTheLobbysEquipmentScreenIsSavedWhenGoingBack()
        {
            TestWorld.Reset();
            // The title's guns are free from the first level.
            var items = JObject.Parse(PlayFabStandIn.TitleData["unlockableItemsInfo"]);
            items["guns"] = JArray.Parse("[[\"Gun-Hammer\", \"0\", \"0\", \"0\", \"Gun-Hammer\", \"0\"], [\"Gun-Sword\", \"0\", \"0\", \"0\", \"Gun-Sword\", \"0\"]]");
            PlayFabStandIn.TitleData["unlockableItemsInfo"] = items.ToString();
            TestWorld.SignIn();
            TestWorld.Lobby();
            var lobby = WindowManager.GetWindow<MatchGamePanel>();
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                lobby.OnEquipment();
                FrameLoop.Run(3);
            }));
            var slots = lobby.equipment.GetComponent<EquipmentSlotsController>();
            var gunSlot = Assert.Single(slots.commonSlots, slot => slot.Id == "Gun-Hammer");

            // The sword, dragged from the weapons' grid, is dropped on the hammer's slot.
            var sword = lobby.equipment.GetComponent<SelectEquipment>().GetSelectorButton("Gun-Sword");
            gunSlot.buttonCopy.GetComponent<EquipmentSlotDropHandler>().OnDrop(new PointerEventData(null) { pointerDrag = sword });
            Assert.Equal("Gun-Sword", gunSlot.Id);
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                lobby.equipment.GetComponent<CharacterEquipmentPanel>().ClickBack();
                FrameLoop.Run(3);
            }));

            Assert.False(CharactersPanel.CannotChangeCharacters);
            Assert.True(MatchGamePanel.MatchButtonsActive);
            GetUserDataResult saved = null;
            PlayFabClientAPI.GetUserData(new GetUserDataRequest(), result => saved = result, error => { });
            FrameLoop.Run(2);
            var loadout = saved.Data["Character-Armorer" + PlayFabEquipmentCtrl.EquipmentCode].Value;
            Assert.Contains(PlayFabInventoryGuns.GetGunInstanceId("Gun-Sword"), loadout);
            Assert.DoesNotContain(PlayFabInventoryGuns.GetGunInstanceId("Gun-Hammer"), loadout);
        }
    }
}
