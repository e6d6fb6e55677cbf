using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class ShopTests
    {
        /// <summary>
        /// D1: the shop, opened from the lobby, shows its default category's products.
        /// </summary>
        [Fact]
        public void TheShopOpenedFromTheLobbyShowsItsDefaultCategory()
        {
            TestWorld.Menu();
            TestWorld.Lobby();

            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                WindowManager.GetWindow<MatchGamePanel>().OnShop();
                FrameLoop.Run(3);
            }));
            var shop = WindowManager.GetWindow<ShopPanel>();
            Assert.True(shop.gameObject.activeInHierarchy);
            var product = Assert.Single(shop.grid.GetComponentsInChildren<ShopProductUIHandler>());
            Assert.Equal("Money_pack", product.productId);
            Assert.True(product.Selected);
        }
    }
}
