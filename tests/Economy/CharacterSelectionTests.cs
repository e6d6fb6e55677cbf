using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class CharacterSelectionTests
    {
        /// <summary>
        /// D10: a new guest sees the heroes that can be granted, taps a free one and takes it; the hero is
        /// granted and selected, its slot is used (the choice does not come back while another free hero
        /// is left), the lobby becomes the root panel, and the new player's intro begins.
        /// </summary>
        [Fact]
        public void ANewPlayerPicksTheFreeHeroOnItsTileAndReachesTheLobby()
        {
            TestWorld.Reset();
            // A second free hero, so that a slot not counted as used would offer the choice again.
            PlayFabStandIn.Catalog.Add(new CatalogItem
            {
                ItemId = "Character-Scout", ItemClass = "character", CatalogVersion = "5",
                CustomData = "{\"MinVersion\": \"1.0\", \"unlockLevel\": \"0\"}", Tags = new List<string>()
            });
            TestWorld.SignIn();
            var selection = WindowManager.GetWindow<CharacterSelectionPanel>();
            var tiles = selection.GetComponentsInChildren<CharacterLobbyHandler>();
            Assert.Equal(2, tiles.Count(tile => tile.gameObject.activeSelf));
            var free = tiles.First(tile => tile.CharacterId == "Character-Armorer");
            Assert.Empty(PlayFabCharacterCtrl.AvaileableCharacters);

            free.GetComponent<Button>().onClick.Invoke();
            TestWorld.PickHero();
            FrameLoop.Run(10);

            Assert.False(selection.gameObject.activeSelf);
            Assert.True(WindowManager.GetWindow<MatchGamePanel>().gameObject.activeInHierarchy);
            Assert.Equal(new[] { "Character-Armorer" }, PlayFabCharacterCtrl.AvaileableCharacters);
            Assert.Equal("Character-Armorer", EquipmentManager.SelectedCharacterId);
            Assert.True(TutorialManager.IsTutorialInProgress(TutorialType.TutorialIntro));
        }
    }
}
