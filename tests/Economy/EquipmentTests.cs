using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using UI.UGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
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
        /// The lobby's loadout screen shows the hero's own gun in its slot; the player drops another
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

        /// <summary>
        /// In the lobby's loadout, a double tap on an ability's button in its grid puts the ability
        /// in the first free ability slot, a second double tap takes no other slot but warns, and going back saves it.
        /// </summary>
        [Fact]
        public void AnAbilityDoubleTappedInTheLoadoutsGridTakesOneFreeSlotAndIsSavedWhenGoingBack()
        {
            TestWorld.Reset();
            // The hero has one ability of its own, so two ability slots are free.
            PlayFabStandIn.TitleData["UniqueItems"] = PlayFabStandIn.TitleData["UniqueItems"].Replace("\"ability_flame_grenade\", ", "");
            var lobby = OpenLoadout();
            var slots = lobby.equipment.GetComponent<EquipmentSlotsController>();
            var haste = lobby.equipment.GetComponent<SelectEquipment>().GetSelectorButton("ability_haste").GetComponent<UIHandler>();

            // The hero's own ability stands in its slot; the tapped one takes the next slot, once: the
            // second double tap shows the warning that it is already picked.
            DoubleTap(haste);
            Assert.False(slots.alreadySelectedWarning.gameObject.activeInHierarchy);
            DoubleTap(haste);
            Assert.Equal(new[] { "ability_selfheal", "ability_haste", null }, slots.abilitySlots.Select(slot => slot.Id));
            Assert.True(slots.alreadySelectedWarning.gameObject.activeInHierarchy);

            lobby.equipment.GetComponent<CharacterEquipmentPanel>().ClickBack();
            FrameLoop.Run(3);
            GetUserDataResult saved = null;
            PlayFabClientAPI.GetUserData(new GetUserDataRequest(), result => saved = result, error => { });
            FrameLoop.Run(2);
            Assert.Contains("ability_haste", saved.Data["Character-Armorer" + PlayFabEquipmentCtrl.EquipmentCode].Value);
        }

        /// <summary>
        /// An ability's button dragged with the pointer from the loadout's grid and dropped on an empty
        /// ability slot fills it.
        /// </summary>
        [Fact]
        public void AnAbilityDraggedFromTheGridAndDroppedOnAnEmptyAbilitySlotFillsIt()
        {
            TestWorld.Reset();
            var lobby = OpenLoadout();
            var slots = lobby.equipment.GetComponent<EquipmentSlotsController>();
            var haste = lobby.equipment.GetComponent<SelectEquipment>().GetSelectorButton("ability_haste");
            var free = slots.abilitySlots.First(slot => !slot.Filled);

            var drag = new PointerEventData(null) { pointerDrag = haste, position = new Vector2(10, 10) };
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                var button = haste.GetComponent<DraggableButton>();
                button.OnBeginDrag(drag);
                button.OnDrag(drag);
                // The engine hands the drop to the first drop handler from the slot under the pointer up.
                free.GetComponentInParent<IDropHandler>().OnDrop(drag);
                button.OnEndDrag(drag);
            }));
            Assert.Equal("ability_haste", free.Id);
        }

        /// <summary>
        /// Two heroes have an ability of their own in common; the loadout shows each hero's own
        /// abilities in turn, and signing out takes all of them off the loadout screen.
        /// </summary>
        [Fact]
        public void SigningOutTakesEveryHerosOwnAbilitiesOffTheLoadout()
        {
            TestWorld.Reset();
            PlayFabStandIn.Catalog.Add(new CatalogItem
            {
                ItemId = "Character-Tank", ItemClass = "character", CatalogVersion = "5",
                CustomData = "{\"MinVersion\": \"1.0\", \"unlockLevel\": \"0\"}", Tags = new List<string>()
            });
            PlayFabStandIn.TitleData["UniqueItems"] = PlayFabStandIn.TitleData["UniqueItems"].Replace("}}}]", "}, \"Character-Tank\": {\"abilities\": [\"ability_selfheal\"]}}}]");
            PlayFabStandIn.GrantItem(TestWorld.SignIn(), "Character-Tank", "5");
            TestWorld.Lobby();
            var lobby = WindowManager.GetWindow<MatchGamePanel>();
            lobby.OnEquipment();
            FrameLoop.Run(3);
            var abilities = (EquipmentSelectorAbilitiesSelection)TestWorld.Get(lobby.equipment.GetComponent<SelectEquipment>(), "abilitiesSelector");
            lobby.GetComponent<CharactersPanel>().GetComponentsInChildren<CharacterLobbyHandler>()
                .First(tile => tile.CharacterId == "Character-Tank").GetComponent<Button>().onClick.Invoke();
            FrameLoop.Run(5);
            Assert.Equal(3, abilities.uniqueAbilitiesContainer.transform.childCount);

            TestWorld.SignOut();
            FrameLoop.Run(2);
            Assert.Equal(0, abilities.uniqueAbilitiesContainer.transform.childCount);
        }

        private static MatchGamePanel OpenLoadout()
        {
            TestWorld.SignIn();
            TestWorld.Lobby();
            var lobby = WindowManager.GetWindow<MatchGamePanel>();
            lobby.OnEquipment();
            FrameLoop.Run(3);
            return lobby;
        }

        private static void DoubleTap(UIHandler button)
        {
            for (var i = 0; i < 2; i++)
            {
                button.OnPointerDown(new PointerEventData(null));
                button.OnPointerClick(new PointerEventData(null));
            }
        }
    }
}
