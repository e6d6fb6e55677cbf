using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class CharacterSelectionTests
    {
        /// <summary>
        /// A new guest sees the heroes that can be granted, taps a free one and takes it; the hero is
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

        /// <summary>
        /// The lobby's heroes mark only the selected one; a hero on sale, tapped, shows its price on
        /// the buy button. Bought with too little money, the insufficient-funds window shows, the
        /// purchase is closed and hero switching is free again.
        /// </summary>
        [Fact]
        public void AHeroOnSaleShowsItsPriceAndBuyingItWithoutMoneyShowsTheMissingFunds()
        {
            TestWorld.Reset();
            PlayFabStandIn.Catalog.Add(new CatalogItem
            {
                ItemId = "Character-Tank", ItemClass = "character", CatalogVersion = "5",
                CustomData = "{\"MinVersion\": \"1.0\", \"unlockLevel\": \"0\"}", Tags = new List<string> { "purchasable" },
                VirtualCurrencyPrices = new Dictionary<string, uint> { ["MO"] = 500 }
            });
            TestWorld.SignIn();
            TestWorld.Lobby();
            var heroes = WindowManager.GetWindow<MatchGamePanel>().GetComponent<CharactersPanel>();
            var tiles = heroes.GetComponentsInChildren<CharacterLobbyHandler>();
            Assert.Equal(new[] { "Character-Armorer" }, tiles.Where(tile => tile.transform.Find("selectionSprite").gameObject.activeSelf).Select(tile => tile.CharacterId));

            tiles.First(tile => tile.CharacterId == "Character-Tank").GetComponent<Button>().onClick.Invoke();
            var buy = TestWorld.Widget<Button>(heroes, "buyCharacterButton");
            Assert.True(buy.gameObject.activeSelf);
            Assert.Equal("500", TestWorld.Widget<Text>(buy, "MoneyPrice").text);
            Assert.True(TestWorld.Widget<Image>(buy, "MoneySprite").enabled);

            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                buy.onClick.Invoke();
                FrameLoop.Run(5);
            }));

            Assert.Contains(Object.FindObjectsOfType<InsufficientFundsWindow>(), window => window.gameObject.activeInHierarchy);
            Assert.False(Network.Purchases.PurchaseTicketsContainer.HasTickets());
            Assert.False(CharactersPanel.CannotChangeCharacters);
            Assert.DoesNotContain("Character-Tank", PlayFabCharacterCtrl.AvaileableCharacters);
        }
    }
}
