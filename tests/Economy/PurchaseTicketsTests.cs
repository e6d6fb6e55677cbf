using System.Linq;
using Network.Purchases;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class PurchaseTicketsTests
    {
        /// <summary>
        /// A store product bought in the shop goes through the store, which declines it; the
        /// shop's own ticket loop closes the failed ticket and gives the Buy button back.
        /// </summary>
        [Fact]
        public void AStoreProductBoughtInTheShopEndsUnpaidThroughTheShopsTicketLoop()
        {
            var shop = ShopTests.OpenShop();
            var storeProduct = shop.grid.GetComponentsInChildren<ShopProductUIHandler>().Single(p => p.productId == ShopTests.StoreGems);
            storeProduct.OnPointerClick(null);
            FrameLoop.Run(2);
            Assert.True(storeProduct.Selected);
            Assert.True(shop.btnBuy.activeSelf);

            shop.OnBuy();
            var ticket = Assert.Single(PurchaseTicketsContainer.GeTickets(PurchaseTicket.TicketType.Shop));
            Assert.False(shop.btnBuy.activeSelf);
            FrameLoop.Run(5);

            Assert.False(ticket.IsPurchasedAndValidated);
            Assert.Empty(PurchaseTicketsContainer.GeTickets(PurchaseTicket.TicketType.Shop));
            Assert.True(shop.btnBuy.activeSelf);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            Assert.Equal(0, PlayFabUserInfoCtrl.GetCurrency("GD"));
        }
    }
}
