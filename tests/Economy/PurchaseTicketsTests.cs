using System.Collections.Generic;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class PurchaseTicketsTests
    {
        [Fact]
        public void ARealMoneyShopTicketGoesThroughTheStoreAndEndsUnpaid()
        {
            TestWorld.Reset();
            var playFabId = TestWorld.SignIn();
            var gems = PlayFabCatalogsCtrl.ANDROID_PURCHASE_ITEM_ID_PATTERN + "gems100";
            PlayFabStandIn.Catalog.Add(new CatalogItem
            {
                ItemId = gems, CatalogVersion = PlayFabCatalogsCtrl.CATALOG_DEFAULT, Tags = new List<string>(),
                VirtualCurrencyPrices = new Dictionary<string, uint> { { PurchaseModule.REAL_MONEY_CODE, 199 } },
                Bundle = new CatalogItemBundleInfo { BundledVirtualCurrencies = new Dictionary<string, uint> { { "GD", 100 } } }
            });
            PlayFabCatalogsCtrl.UpdateCatalog();
            // The end of the profile load: tickets of this player, then the store starts.
            PurchaseTicketsContainer.OnLogIn(playFabId);
            PlayFabCtrl.GetPhotonToken(ok => { });
            Assert.True(PurchaseModule.IsPurchasableItem(gems));

            SmartPurchasableItemManager.CreateBuyTicket(gems, PurchaseTicket.TicketType.Shop);
            FrameLoop.Run(3);

            var ticket = Assert.Single(PurchaseTicketsContainer.GeTickets(PurchaseTicket.TicketType.Shop));
            Assert.Equal(PurchaseTicket.ProcessOwner.FreeWithError, ticket.CurrentOwner);
            Assert.False(ticket.IsPurchasedAndValidated);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            Assert.Equal(0, PlayFabUserInfoCtrl.GetCurrency("GD"));

            // The shop's ticket loop, in the menu, reports the failed ticket and closes it.
            bool? bought = null;
            SmartPurchasableItemManager.StartPurchaseCoroutine(PurchaseTicket.TicketType.Shop, (ok, items, error) => bought = ok);
            FrameLoop.Run(2);
            Assert.False(bought);
            Assert.Empty(PurchaseTicketsContainer.GeTickets(PurchaseTicket.TicketType.Shop));
        }
    }
}
