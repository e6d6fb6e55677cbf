using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class PlayFabPurchaseCtrlTests
    {
        [Fact]
        public void ASoftCurrencyPurchaseIsRefusedWithTooLittleMoneyAndBoughtWithEnough()
        {
            TestWorld.Reset();
            TestWorld.SignIn();
            PlayFabStandIn.Catalog.Add(new CatalogItem
            {
                ItemId = "BoxOfParts", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_DEFAULT, Tags = new List<string>(),
                VirtualCurrencyPrices = new Dictionary<string, uint> { { "MO", 100 } }
            });
            // 60 MO is 40 short of the 100 price.
            PlayFabStandIn.AddVirtualCurrency(PlayFabCtrl.PlayFabId, "MO", 60);
            PlayFabCatalogsCtrl.UpdateCatalog();
            PlayFabUserInfoCtrl.UpdateUserInfo();
            // Ten frames let the catalog and user-info requests finish before the item is looked
            // up from the local catalog.
            FrameLoop.Run(10);
            var item = PlayFabCatalogsCtrl.GetCatalogItem(PlayFabCatalogsCtrl.CATALOG_DEFAULT, "BoxOfParts");

            bool? bought = null;
            PlayFabError refusal = null;
            PlayFabPurchaseCtrl.PurchaseItem(item, (ok, items, error) => { bought = ok; refusal = error; });
            FrameLoop.Run(10);

            Assert.False(bought);
            Assert.Equal(PlayFabErrorCode.InsufficientFunds, refusal.Error);
            // The refused purchase leaves both the balance and the inventory untouched.
            Assert.Equal(60, PlayFabUserInfoCtrl.GetCurrency("MO"));
            Assert.False(PlayFabInventoryCtrl.ConstainsItemId("BoxOfParts"));

            // 60 plus 100 gives 160; paying 100 leaves the 60 asserted below.
            PlayFabStandIn.AddVirtualCurrency(PlayFabCtrl.PlayFabId, "MO", 100);
            List<ItemInstance> granted = null;
            bought = null;
            PlayFabPurchaseCtrl.PurchaseItem(item, (ok, items, error) => { bought = ok; granted = items; });
            // Runs frames until the callback fires instead of a fixed count.
            TestWorld.RunUntil(() => bought != null);

            Assert.True(bought);
            Assert.Equal("BoxOfParts", Assert.Single(granted).ItemId);
            Assert.Equal(60, PlayFabUserInfoCtrl.GetCurrency("MO"));
            Assert.True(PlayFabInventoryCtrl.ConstainsItemId("BoxOfParts"));
        }

        [Fact]
        public void AnItemWithoutAVirtualCurrencyPriceIsRefusedWithoutCharging()
        {
            TestWorld.Reset();
            var playFabId = TestWorld.SignIn();
            PlayFabStandIn.Catalog.Add(new CatalogItem { ItemId = "FreeGift", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_DEFAULT, Tags = new List<string>() });
            PlayFabStandIn.AddVirtualCurrency(playFabId, "MO", 50);
            PlayFabCatalogsCtrl.UpdateCatalog();
            FrameLoop.Run(10);

            bool? bought = null;
            // FreeGift has no VirtualCurrencyPrices, so there is no price to charge and the
            // callback reports false.
            PlayFabPurchaseCtrl.PurchaseItem(PlayFabCatalogsCtrl.FindCatalogItem("FreeGift"), (ok, items, error) => bought = ok);
            FrameLoop.Run(10);
            Assert.False(bought);
            bought = null;
            // GetPurchaseInfo for an unknown id is passed straight to PurchaseItem; the callback
            // must still receive false rather than the call throwing.
            PlayFabPurchaseCtrl.PurchaseItem(PlayFabPurchaseCtrl.GetPurchaseInfo("NoSuchItem"), (ok, items, error) => bought = ok);
            FrameLoop.Run(10);
            Assert.False(bought);

            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(10);
            Assert.Equal(50, PlayFabUserInfoCtrl.GetCurrency("MO"));
            Assert.False(PlayFabInventoryCtrl.ConstainsItemId("FreeGift"));
        }
    }
}
