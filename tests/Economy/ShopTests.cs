using System.Collections.Generic;
using System.Linq;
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
        /// The shop, opened from the lobby, shows its default category's products; the
        /// title's store product shows the price that the store lists.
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
            Assert.Equal("$1.99", storeProduct.priceRMObj.GetComponent<Text>().text);
            Assert.False(storeProduct.priceObj.activeSelf);
        }

        /// <summary>
        /// The Details category shows the title's soft-currency chest, and not a product of the
        /// category that the catalog hides. With too little money the Buy shows the insufficient-funds
        /// window and charges nothing; once closed, the shop buys it when the money is there.
        /// </summary>
        [Fact]
        public void AChestFromTheDetailsCategoryIsRefusedWithTooLittleMoneyAndBoughtWithEnough()
        {
            var shop = OpenShop(new CatalogItem
            {
                ItemId = "Chest_hidden", ItemClass = "Chest", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_DEFAULT,
                Tags = new List<string> { "Details", ShopProductUIHandler.TAG_HIDED_ITEM }, CustomData = "{\"ShopHandler\": \"Chest\"}",
                VirtualCurrencyPrices = new Dictionary<string, uint> { { "MO", 10 } }
            });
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
        /// A stackable item bought twice in the shop is held as one instance with both uses.
        /// </summary>
        [Fact]
        public void AStackableItemBoughtTwiceIsHeldAsOneInstanceWithBothUses()
        {
            var shop = OpenShop(new CatalogItem
            {
                ItemId = "Chip-Character-Armorer", ItemClass = "PersonalChip", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_DEFAULT, IsStackable = true,
                Consumable = new CatalogItemConsumableInfo { UsageCount = 1 }, Tags = new List<string> { "Details" }, CustomData = "{\"ShopHandler\": \"Chest\"}",
                VirtualCurrencyPrices = new Dictionary<string, uint> { { "MO", 10 } }
            });
            PlayFabStandIn.AddVirtualCurrency(PlayFabCtrl.PlayFabId, "MO", 20);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            TestWorld.Widget<Button>(shop.shopInfoContainer, "Details").onClick.Invoke();
            FrameLoop.Run(2);
            shop.grid.GetComponentsInChildren<ShopProductUIHandler>().Single(p => p.productId == "Chip-Character-Armorer").OnPointerClick(null);
            FrameLoop.Run(2);

            shop.OnBuy();
            TestWorld.RunUntil(() => PlayFabInventoryCtrl.ConstainsItemId("Chip-Character-Armorer"));
            shop.OnBuy();
            TestWorld.RunUntil(() => PlayFabUserInfoCtrl.GetCurrency("MO") == 0);
            PlayFabInventoryCtrl.UpdateInventory();
            FrameLoop.Run(3);

            var chips = Assert.Single(PlayFabInventoryCtrl.InventorySnapshot, item => item.ItemId == "Chip-Character-Armorer");
            Assert.Equal(2, chips.RemainingUses);
        }

        /// <summary>
        /// A player in the lobby, with the title's catalog (its store product among the money packs)
        /// and the given items, opens the shop with the lobby's button.
        /// </summary>
        internal static ShopPanel OpenShop(params CatalogItem[] items)
        {
            TestWorld.Reset();
            PlayFabStandIn.Catalog.AddRange(items);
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
