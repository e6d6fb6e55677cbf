using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class ChestsTests
    {
        /// <summary>
        /// The lobby's chests panel shows the chests' catalog prices; a chest bought with its
        /// button opens the details window, whose Buy the server does not confirm: no chest, no
        /// money taken, the window closed; the chests button closes the panel.
        /// </summary>
        [Fact]
        public void AChestBoughtFromTheChestsPanelShowsItsPriceAndAnUnconfirmedPurchaseGivesNoChest()
        {
            TestWorld.Reset();
            // Prices come from the PurchaseCost strings, 250 for common and 900 for rare; no epic
            // chest is added.
            PlayFabStandIn.Catalog.Add(new CatalogItem { ItemId = "Chest_AllIn-Common", ItemClass = "chest", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_CHESTS, CustomData = "{\"PurchaseCost\":\"250\",\"info\":{\"title\":\"chest_common\"}}" });
            PlayFabStandIn.Catalog.Add(new CatalogItem { ItemId = "Chest_AllIn-Rare", ItemClass = "chest", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_CHESTS, CustomData = "{\"PurchaseCost\":\"900\",\"info\":{\"title\":\"chest_rare\"}}" });
            var chests = EnterLobby();
            // The balance is read from the server only after UpdateUserInfo and a few frames.
            PlayFabStandIn.AddVirtualCurrency(PlayFabCtrl.PlayFabId, "GD", 1000);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);

            chests.OnChests();
            FrameLoop.Run(2);
            var panel = chests.GetComponentInChildren<ChestsPreviewPanelUIHandler>();
            Assert.Equal("250", TestWorld.Widget<Text>(panel, "allInCommonChestBtnPriceLabel").text);
            Assert.Equal("900", TestWorld.Widget<Text>(panel, "allInRareChestBtnPriceLabel").text);
            // With no epic chest in the catalog, its label is expected to read 0.
            Assert.Equal("0", TestWorld.Widget<Text>(panel, "allInEpicChestBtnPriceLabel").text);
            // The default panel back shows and the premium one stays hidden, since this player
            // holds no premium.
            Assert.True(TestWorld.Widget<Transform>(panel, "defaultPanelBack").gameObject.activeSelf);
            Assert.False(TestWorld.Widget<Transform>(panel, "premiumPanelBack").gameObject.activeSelf);

            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                TestWorld.Widget<Button>(panel, "Chest_All_In_Common").onClick.Invoke();
                FrameLoop.Run(2);
            }));
            var window = WindowManager.GetWindow<MatchPanelChestDetailsWindow>();
            Assert.True(window.gameObject.activeInHierarchy);
            Assert.Equal("250", TestWorld.Widget<Text>(window, "buyChestPriceLabel").text);

            TestWorld.Widget<Button>(window, "buyChestButton").onClick.Invoke();
            // The purchase ends asynchronously, so frames run until the details window closes.
            TestWorld.RunUntil(() => !window.gameObject.activeSelf);

            Assert.False(window.gameObject.activeSelf);
            // The unconfirmed purchase must leave no container and the full 1000 GD.
            Assert.Empty(PlayFabChestsCtrl.GetAllContainersInfoList());
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            Assert.Equal(1000, PlayFabUserInfoCtrl.GetCurrency("GD"));
            // A second press on the chests button closes the preview panel.
            chests.OnChests();
            Assert.False(panel.gameObject.activeSelf);
        }

        /// <summary>
        /// The chip chest window buys the title's chip chest for its price, and the chest, once
        /// in the inventory, is opened at once: tapped, it reveals its card.
        /// </summary>
        [Fact]
        public void TheChipChestIsBoughtForItsPriceAndOpened()
        {
            TestWorld.Reset();
            PlayFabStandIn.Catalog.Add(new CatalogItem { ItemId = "Chip-Character-Armorer", ItemClass = "PersonalChip", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_CHESTS, CustomData = "{}" });
            // Chest_Shop_Chip must already be in the catalog, as First throws otherwise; its
            // contents become the single chip added above.
            PlayFabStandIn.Catalog.First(item => item.ItemId == "Chest_Shop_Chip").Container.ItemContents = new List<string> { "Chip-Character-Armorer" };
            var chests = EnterLobby();
            PlayFabStandIn.AddVirtualCurrency(PlayFabCtrl.PlayFabId, "GD", 600);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);

            chests.OnBuyChestChipPress();
            FrameLoop.Run(2);
            var window = chests.GetComponentInChildren<MatchPanelChestChipsDetailsWindow>();
            // The window shows 500, so 600 GD covers it and 100 should remain.
            Assert.Equal("500", TestWorld.Widget<Text>(window, "price").text);
            window.OnBuyChestChip();
            TestWorld.RunUntil(() => !window.gameObject.activeSelf);

            var openChest = WindowManager.GetWindow<OpenChestPanel>();
            Assert.True(openChest.gameObject.activeSelf);
            // 150 frames let the opening play out; none of them may throw.
            Assert.Equal(0, TestWorld.Exceptions(() => FrameLoop.Run(150)));
            // Exactly one card must end face up, one for the single item in the chest.
            Assert.Single(openChest.GetComponentsInChildren<CardUIHandler>(), card => card.GetState() == CardUIHandler.State.Front);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            // 600 GD minus the 500 price leaves 100.
            Assert.Equal(100, PlayFabUserInfoCtrl.GetCurrency("GD"));
        }

        /// <summary>
        /// A chest that the player holds shows in a lobby slot; tapped, its details show the
        /// price of opening it now, from its opening time.
        /// </summary>
        [Fact]
        public void AChestHeldInALobbySlotShowsItsOpenNowPriceInItsDetails()
        {
            TestWorld.Reset();
            // An opening time of 3600 is what the open-now price is derived from.
            PlayFabStandIn.Catalog.Add(new CatalogItem { ItemId = "Chest_AllIn-Common", ItemClass = "chest", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_CHESTS, CustomData = "{\"OpeningTime\":\"3600\",\"info\":{\"title\":\"chest_common\"}}" });
            var chests = EnterLobby();
            PlayFabStandIn.GrantItem(PlayFabCtrl.PlayFabId, "Chest_AllIn-Common");
            PlayFabInventoryCtrl.UpdateInventory();
            // Frames run until the inventory refresh yields the single held chest.
            TestWorld.RunUntil(() => PlayFabChestsCtrl.GetAllContainersInfoList().Count == 1);

            var chest = chests.GetComponentsInChildren<ChestUIHandler>().Single(slot => slot.CatalogItemId == "Chest_AllIn-Common");
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                chest.ClickOn();
                FrameLoop.Run(3);
            }));
            var window = WindowManager.GetWindow<MatchPanelChestDetailsWindow>();
            Assert.True(window.gameObject.activeInHierarchy);
            // For this opening time the open-now price is expected to read 5.
            Assert.Equal("5", TestWorld.Widget<Text>(window, "openNowPriceLabel").text);
        }

        /// <summary>
        /// A player in the lobby, whose scene holds the first-chest tutorial (its steps are content);
        /// returns the lobby's chests panel.
        /// </summary>
        private static MatchPanelChestsUIHandler EnterLobby()
        {
            TestWorld.SignIn();
            TestWorld.Lobby();
            // The first-chest tutorial is given no steps and registered by hand in the
            // controller's list, so the lobby finds one without running any content.
            var tutorial = new GameObject("OpenFirstChestTutorial").AddComponent<DynamicTutorial>();
            TestWorld.Set(tutorial, "tutorialType", DynamicTutorialType.OpenFirstChestTutorial);
            TestWorld.Set(tutorial, "steps", new DynamicTutorialStep[0]);
            ((List<DynamicTutorial>)TestWorld.Get(DynamicTutorialsController.Instance, "tutorials")).Add(tutorial);
            return WindowManager.GetWindow<MatchPanelChestsUIHandler>();
        }
    }
}
