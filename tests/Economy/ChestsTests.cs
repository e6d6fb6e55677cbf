using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class ChestsTests
    {
        private static ChestsPreviewPanelUIHandler PreviewPanel()
        {
            var go = new GameObject("ChestsPreviewPanel");
            var panel = go.AddComponent<ChestsPreviewPanelUIHandler>();
            foreach (var name in new[] { "defaultPanelBack", "premiumPanelBack", "buyChestsPanel", "buyChestsPanelDefaultAnchor", "buyChestsPanelPremiumAnchor", "freeButtonArrow" })
            {
                TestWorld.Set(panel, name, new GameObject(name));
            }
            foreach (var name in new[] { "allInCommonChestBtnPriceLabel", "allInRareChestBtnPriceLabel", "allInEpicChestBtnPriceLabel" })
            {
                TestWorld.Set(panel, name, TestWorld.Child<Text>(go, name));
            }
            return panel;
        }

        [Fact]
        public void TheChestShowsItsCatalogPriceAndAnUnconfirmedPurchaseGivesNoChest()
        {
            TestWorld.Reset();
            PlayFabStandIn.Catalog.Add(new CatalogItem { ItemId = "Chest_AllIn-Common", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_CHESTS, CustomData = "{\"PurchaseCost\":250}" });
            PlayFabStandIn.Catalog.Add(new CatalogItem { ItemId = "Chest_AllIn-Rare", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_CHESTS, CustomData = "{\"PurchaseCost\":900}" });
            var playFabId = SignedIn.Player("chests-device-1");
            PlayFabCatalogsCtrl.UpdateCatalog(PlayFabCatalogsCtrl.CATALOG_CHESTS);
            PlayFabStandIn.AddVirtualCurrency(playFabId, "MO", 1000);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            var panel = PreviewPanel();

            panel.UpdateChestButtons();

            Assert.Equal("250", ((Text)TestWorld.Get(panel, "allInCommonChestBtnPriceLabel")).text);
            Assert.Equal("900", ((Text)TestWorld.Get(panel, "allInRareChestBtnPriceLabel")).text);
            Assert.Equal("0", ((Text)TestWorld.Get(panel, "allInEpicChestBtnPriceLabel")).text);
            Assert.True(((GameObject)TestWorld.Get(panel, "defaultPanelBack")).activeSelf);
            Assert.False(((GameObject)TestWorld.Get(panel, "premiumPanelBack")).activeSelf);

            bool? bought = null;
            PlayFabChestsCtrl.BuyChestContainerWithType(ChestType.Chest_All_In_Common, (ok, error) => bought = ok, false);
            FrameLoop.Run(10);

            Assert.False(bought);
            Assert.Empty(PlayFabChestsCtrl.GetAllContainersInfoList());
            PlayFabUserInfoCtrl.UpdateUserInfo();
            Assert.Equal(1000, PlayFabUserInfoCtrl.GetCurrency("MO"));
        }
    }
}
