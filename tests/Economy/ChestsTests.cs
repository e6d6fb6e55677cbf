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
        [Fact]
        public void TheChestShowsItsCatalogPriceAndAnUnconfirmedPurchaseGivesNoChest()
        {
            TestWorld.Reset();
            PlayFabStandIn.Catalog.Add(new CatalogItem { ItemId = "Chest_AllIn-Common", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_CHESTS, CustomData = "{\"PurchaseCost\":250}" });
            PlayFabStandIn.Catalog.Add(new CatalogItem { ItemId = "Chest_AllIn-Rare", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_CHESTS, CustomData = "{\"PurchaseCost\":900}" });
            var playFabId = TestWorld.SignIn();
            PlayFabCatalogsCtrl.UpdateCatalog(PlayFabCatalogsCtrl.CATALOG_CHESTS);
            PlayFabStandIn.AddVirtualCurrency(playFabId, "MO", 1000);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            // The chests' preview on the lobby's chest panel, as the lobby refreshes it.
            var panel = WindowManager.GetWindow<MatchPanelChestsUIHandler>().GetComponentInChildren<ChestsPreviewPanelUIHandler>(true);

            panel.UpdateChestButtons();

            Assert.Equal("250", TestWorld.Widget<Text>(panel, "allInCommonChestBtnPriceLabel").text);
            Assert.Equal("900", TestWorld.Widget<Text>(panel, "allInRareChestBtnPriceLabel").text);
            Assert.Equal("0", TestWorld.Widget<Text>(panel, "allInEpicChestBtnPriceLabel").text);
            Assert.True(TestWorld.Widget<Transform>(panel, "defaultPanelBack").gameObject.activeSelf);
            Assert.False(TestWorld.Widget<Transform>(panel, "premiumPanelBack").gameObject.activeSelf);

            bool? bought = null;
            PlayFabChestsCtrl.BuyChestContainerWithType(ChestType.Chest_All_In_Common, (ok, error) => bought = ok, false);
            FrameLoop.Run(3);

            Assert.False(bought);
            Assert.Empty(PlayFabChestsCtrl.GetAllContainersInfoList());
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            Assert.Equal(1000, PlayFabUserInfoCtrl.GetCurrency("MO"));
        }
    }
}
