using System.Collections.Generic;
using System.Linq;
using Network.Purchases;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class ShopTests
    {
        internal static readonly string StoreGems = PlayFabCatalogsCtrl.ANDROID_PURCHASE_ITEM_ID_PATTERN + "gems100";

        /// <summary>
        /// D1, D2: the shop, opened from the lobby, shows its default category's products; a store
        /// product shows the store's localized price.
        /// </summary>
        [Fact]
        public void TheShopOpenedFromTheLobbyShowsItsDefaultCategoryWithTheStoresPrice()
        {
            var shop = OpenShop();

            Assert.True(shop.gameObject.activeInHierarchy);
            var products = shop.grid.GetComponentsInChildren<ShopProductUIHandler>();
            Assert.Equal(new[] { "Money_pack", StoreGems }, products.Select(p => p.productId).OrderBy(id => id));
            Assert.Equal(1, products.Count(p => p.Selected));
            var storeProduct = products.Single(p => p.productId == StoreGems);
            Assert.True(storeProduct.priceRMObj.activeSelf);
            Assert.Equal(PurchaseModule.GetProductLocalizedInfo(StoreGems), storeProduct.priceRMObj.GetComponent<Text>().text);
            Assert.False(storeProduct.priceObj.activeSelf);
        }

        /// <summary>
        /// D1: the Details category shows the title's soft-currency chest. With too little money the
        /// Buy shows the insufficient-funds window and charges nothing; once closed, the shop buys
        /// it when the money is there.
        /// </summary>
        [Fact]
        public void AChestFromTheDetailsCategoryIsRefusedWithTooLittleMoneyAndBoughtWithEnough()
        {
            var shop = OpenShop();
            PlayFabStandIn.AddVirtualCurrency(PlayFabCtrl.PlayFabId, "MO", 60);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);

            TestWorld.Widget<Button>(shop.shopInfoContainer, "Details").onClick.Invoke();
            FrameLoop.Run(2);
            var chest = Assert.Single(shop.grid.GetComponentsInChildren<ShopProductUIHandler>());
            Assert.Equal("Chest_basic", chest.productId);
            Assert.True(chest.Selected);

            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                shop.OnBuy();
                FrameLoop.Run(3);
            }));
            var window = Object.FindObjectOfType<InsufficientFundsWindow>();
            Assert.True(window.gameObject.activeInHierarchy);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            Assert.Equal(60, PlayFabUserInfoCtrl.GetCurrency("MO"));
            Assert.False(PlayFabInventoryCtrl.ConstainsItemId("Chest_basic"));

            window.OnCloseWindow();
            PlayFabStandIn.AddVirtualCurrency(PlayFabCtrl.PlayFabId, "MO", 100);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            shop.OnBuy();
            TestWorld.RunUntil(() => PlayFabInventoryCtrl.ConstainsItemId("Chest_basic"));

            Assert.True(PlayFabInventoryCtrl.ConstainsItemId("Chest_basic"));
            Assert.Equal(60, PlayFabUserInfoCtrl.GetCurrency("MO"));
            Assert.True(shop.btnBuy.activeSelf);
        }

        /// <summary>
        /// A player in the lobby, with the title's catalog and a store product among the money
        /// packs, opens the shop with the lobby's button.
        /// </summary>
        internal static ShopPanel OpenShop()
        {
            TestWorld.Reset();
            PlayFabStandIn.Catalog.Add(new CatalogItem
            {
                ItemId = StoreGems, ItemClass = "currency", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_DEFAULT, Tags = new List<string> { "Money" },
                CustomData = "{\"ShopHandler\": \"Currencies\"}",
                VirtualCurrencyPrices = new Dictionary<string, uint> { { PurchaseModule.REAL_MONEY_CODE, 199 } },
                Bundle = new CatalogItemBundleInfo { BundledVirtualCurrencies = new Dictionary<string, uint> { { "GD", 100 } } }
            });
            TestWorld.SignIn();
            TestWorld.Lobby();
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                WindowManager.GetWindow<MatchGamePanel>().OnShop();
                FrameLoop.Run(3);
            }));
            return WindowManager.GetWindow<ShopPanel>();
        }
    }
}
