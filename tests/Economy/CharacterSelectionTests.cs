using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class CharacterSelectionTests
    {
        /// <summary>
        /// D10: a new guest sees the heroes that can be granted, taps the free one and takes it; the hero is
        /// granted and selected, the lobby becomes the root panel, and the new player's intro begins.
        /// </summary>
        [Fact]
        public void ANewPlayerPicksTheFreeHeroOnItsTileAndReachesTheLobby()
        {
            TestWorld.Menu();
            var selection = WindowManager.GetWindow<CharacterSelectionPanel>();
            var tiles = selection.GetComponentsInChildren<CharacterLobbyHandler>();
            var free = System.Array.Find(tiles, tile => tile.gameObject.activeSelf);
            Assert.Equal("Character-Armorer", free.CharacterId);
            Assert.Empty(PlayFabCharacterCtrl.AvaileableCharacters);

            free.GetComponent<Button>().onClick.Invoke();
            TestWorld.PickHero();

            Assert.False(selection.gameObject.activeSelf);
            Assert.True(WindowManager.GetWindow<MatchGamePanel>().gameObject.activeInHierarchy);
            Assert.Equal(new[] { "Character-Armorer" }, PlayFabCharacterCtrl.AvaileableCharacters);
            Assert.Equal("Character-Armorer", EquipmentManager.SelectedCharacterId);
            Assert.True(TutorialManager.IsTutorialInProgress(TutorialType.TutorialIntro));
        }
    }
}
