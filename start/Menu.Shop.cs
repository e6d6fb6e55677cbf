using System;
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The main menu's shop part: the shop and its categories, offers, chests, daily rewards and
    /// quests.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// Sets the serialized fields of the shop objects that the scene file would hold.
        /// </summary>
        static partial void SetShopSceneFields(Component component)
        {
            if (Game.GetType("UI.UGUI.ShopProductUIHandler").IsInstanceOfType(component))
            {
                // The price labels, in game money and in the store's money: each object holds its
                // text, which the code reads from it while it is hidden.
                foreach (var priceName in new[] { "priceObj", "priceRMObj" })
                {
                    var price = Child(component.transform, priceName);
                    price.AddComponent<UnityEngine.UI.Text>();
                    SetField(component, priceName, price);
                }
            }
            switch (component.GetType().FullName)
            {
                case "UI.UGUI.QuestsPanel":
                    // The places of the quests on the panel.
                    var positions = (List<Transform>)GetField(component, "positions");
                    for (var i = 0; i < 3; i++)
                    {
                        positions.Add(Child(component.transform, "Position" + i).transform);
                    }
                    break;
                case "UI.UGUI.QuestsUIHandler":
                    // The quest's picture.
                    SetField(component, "contentPos", Child(component.transform, "contentPos").AddComponent<UnityEngine.UI.Image>().transform);
                    break;
                case "UI.UGUI.ShopPanel":
                    // The product prefabs for the handler types that the catalog's items name.
                    var taggedPrefabs = (System.Collections.IList)GetField(component, "tagedPrefabs");
                    foreach (var (handlerType, handlerClass) in new[] { ("Chest", "UI.UGUI.ShopProductUIHandler"), ("Currencies", "UI.UGUI.ShopCurrenciesUIHandler") })
                    {
                        var taggedPrefab = Activator.CreateInstance(taggedPrefabs.GetType().GetGenericArguments()[0]);
                        SetField(taggedPrefab, "handlerType", handlerType);
                        SetField(taggedPrefab, "prefab", Prefab(handlerClass).gameObject);
                        taggedPrefabs.Add(taggedPrefab);
                    }
                    // The shop's categories, each with its button, showing the catalog's items of
                    // its name's tag; offers and premium show their own panels.
                    var shop = (UI.UGUI.ShopPanel)component;
                    var shopInfo = AddChild(component, "UI.UGUI.ShopInfoContainer");
                    foreach (var categoryName in new[] { "Offers", "Wardrobe", "Premium", "Details", "Money" })
                    {
                        var shopCategory = Activator.CreateInstance(Game.GetType("UI.UGUI.ShopCategory"));
                        SetField(shopCategory, "Name", categoryName);
                        SetField(shopCategory, "ShopGroup", Enum.Parse(Game.GetType("UI.UGUI.ShopGroup"), "None"));
                        var categoryButton = Child(shopInfo.transform, categoryName);
                        categoryButton.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(
                            categoryName == "Offers" ? shop.OnClickOffers
                            : categoryName == "Premium" ? shop.OnClickPremiums
                            : (UnityEngine.Events.UnityAction)(() => shop.OnMenuClickByName(categoryName)));
                        SetField(shopCategory, "Button", categoryButton);
                        ((List<string>)GetField(shopCategory, "DisplayItemsWithTags")).Add(categoryName);
                        ((System.Collections.IList)GetField(shopInfo, "categories")).Add(shopCategory);
                    }
                    SetField(component, "shopInfoContainer", shopInfo);
                    break;
                case "UI.UGUI.Offers.OffersPopupPanel":
                    // Its panel is hidden until it shows.
                    var popupPanel = Child(component.transform, "panel");
                    popupPanel.SetActive(false);
                    SetField(component, "panel", popupPanel);
                    break;
                case "UI.UGUI.Offers.OfferUIHandler":
                    // A price widget for each currency an offer is paid in.
                    var prices = Array.CreateInstance(Game.GetType("UI.UGUI.Offers.PriceUIDetails"), 3);
                    for (var i = 0; i < prices.Length; i++)
                    {
                        var currency = new[] { "MO", "GD", "RM" }[i];
                        var priceDetails = Activator.CreateInstance(prices.GetType().GetElementType());
                        var buyButton = Child(component.transform, "Buy" + currency);
                        buyButton.AddComponent<UnityEngine.UI.Button>();
                        SetField(priceDetails, "currencyName", currency);
                        SetField(priceDetails, "button", buyButton);
                        SetField(priceDetails, "price", Child(buyButton.transform, "Price").AddComponent<UnityEngine.UI.Text>());
                        prices.SetValue(priceDetails, i);
                    }
                    SetField(component, "offerPriceUIDetails", prices);
                    // The title's text is localized by its own component.
                    var offerTitle = Child(component.transform, "titleText");
                    offerTitle.AddComponent(Game.GetType("Assets.Scripts.UI.Common.UILocalizedText"));
                    SetField(component, "titleText", offerTitle.AddComponent<UnityEngine.UI.Text>());
                    break;
                case "UI.UGUI.UIFactory":
                    // A blank picture for each one that the title's catalog names, and for each
                    // amount of money and details that the factory draws by name.
                    var spriteNames = new List<string> { "Shop-Money-01", "Shop-Money-02", "Shop-Money-03", "Shop-Money-04", "Shop-Details-01", "Shop-Details-02", "Shop-Details-03" };
                    foreach (var item in PlayFab.Internal.PlayFabStandIn.Catalog)
                    {
                        var customData = string.IsNullOrEmpty(item.CustomData) ? null : Newtonsoft.Json.Linq.JToken.Parse(item.CustomData);
                        foreach (var sprite in customData?.SelectTokens("graphic[*]..sprite") ?? Array.Empty<Newtonsoft.Json.Linq.JToken>())
                        {
                            spriteNames.Add((string)sprite);
                        }
                    }
                    var sprites = new Dictionary<string, GameObject>();
                    foreach (var spriteName in spriteNames)
                    {
                        if (!sprites.ContainsKey(spriteName))
                        {
                            sprites[spriteName] = Child(Assets(), spriteName);
                            sprites[spriteName].AddComponent<UnityEngine.UI.Image>();
                        }
                    }
                    SetField(component, "mainList", new List<GameObject>(sprites.Values).ToArray());
                    break;
                case "UI.UGUI.OfferSlot":
                    // Each of the slot's places holds the item's picture and its description.
                    foreach (var slotName in new[] { "bigSlot", "smallSlot1", "smallSlot2", "inventoryItemSlot" })
                    {
                        var slotData = GetField(component, slotName);
                        var place = Child(component.transform, slotName);
                        SetField(slotData, "IconHolder", Child(place.transform, "IconHolder"));
                        SetField(slotData, "ItemDescription", Child(place.transform, "ItemDescription").AddComponent<UnityEngine.UI.Text>());
                    }
                    break;
                case "UI.UGUI.MatchGamePanel":
                    // The lobby's chests panel, shown with the lobby.
                    AddChild(component, "UI.UGUI.MatchPanelChestsUIHandler");
                    break;
                case "UI.UGUI.MatchPanelChestsUIHandler":
                    // The timer chest's slot and one for each chest a premium player may hold.
                    var slots = (System.Collections.IList)GetField(component, "slots");
                    var slotType = slots.GetType().GetGenericArguments()[0];
                    for (var i = 0; i <= (int)Game.GetType("SolleTia.BackEnd.PlayFabChestsCtrl").GetField("CHEST_LIMIT_PREMIUM").GetValue(null); i++)
                    {
                        var slot = Activator.CreateInstance(slotType);
                        var slotObject = Child(component.transform, "Slot" + i);
                        SetField(slot, "transform", slotObject.transform);
                        SetField(slot, "slotSprite", slotObject.AddComponent<UnityEngine.UI.Image>());
                        SetField(slot, "lockedSlotSprite", Child(slotObject.transform, "Locked").AddComponent<UnityEngine.UI.Image>());
                        SetField(slot, "indicator", Child(component.transform, "Indicator" + i).AddComponent<UnityEngine.UI.Image>());
                        slots.Add(slot);
                    }
                    // The chests' panel and windows are hidden until the code shows them.
                    SetField(component, "chestsPreviewPanelUIHandler", AddChild(component, "ChestsPreviewPanelUIHandler", false));
                    SetField(component, "chestDetailsWindow", AddChild(component, "UI.UGUI.MatchPanelChestDetailsWindow", false));
                    SetField(component, "chestChipDetailsWindow", AddChild(component, "UI.UGUI.MatchPanelChestChipsDetailsWindow", false));
                    break;
                case "ChestsPreviewPanelUIHandler":
                    // A buy button for each chest whose price the panel shows.
                    var preview = (ChestsPreviewPanelUIHandler)component;
                    foreach (var chestType in new[] { "Chest_All_In_Common", "Chest_All_In_Rare", "Chest_All_In_Epic" })
                    {
                        var chestButton = Child(component.transform, chestType);
                        var buttonType = (UI.UGUI.ChestUIBtnType)chestButton.AddComponent(Game.GetType("UI.UGUI.ChestUIBtnType"));
                        buttonType.ChestType = (SolleTia.BackEnd.ChestType)Enum.Parse(typeof(SolleTia.BackEnd.ChestType), chestType);
                        chestButton.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => preview.OnBuyButton(buttonType));
                    }
                    break;
                case "UI.UGUI.MatchPanelChestDetailsWindow":
                    // The paid and the free buy button both buy the chest the window shows.
                    var detailsWindow = (UI.UGUI.MatchPanelChestDetailsWindow)component;
                    foreach (var buttonName in new[] { "buyChestButton", "buyFreeChestButton" })
                    {
                        var button = Child(component.transform, buttonName).AddComponent<UnityEngine.UI.Button>();
                        button.onClick.AddListener(detailsWindow.OnBuyChestPress);
                        SetField(component, buttonName, button);
                    }
                    break;
                case "UI.UGUI.MatchPanelChestChipsDetailsWindow":
                    // The chip chest that the window sells, from the chests' catalog.
                    var chipChest = (UI.UGUI.ShopProductUIHandler)AddChild(component, "UI.UGUI.ShopProductUIHandler");
                    chipChest.productId = "Chest_Shop_Chip";
                    chipChest.catalogId = "chests";
                    SetField(component, "shopChip", chipChest);
                    break;
                case "UI.UGUI.CardUIHandler":
                    // The card's back, whose graphics show the item dealt.
                    SetField(component, "defaultCardGraphicsObject", Prefab("UI.UGUI.CardBackGraphicHandler").gameObject);
                    break;
                case "UI.UGUI.OpenChestPanel":
                    // The places of the three reward cards.
                    var cardSlots = (List<Transform>)GetField(component, "_cardSlots");
                    for (var i = 0; i < 3; i++)
                    {
                        cardSlots.Add(Child(component.transform, "CardSlot" + i).transform);
                    }
                    break;
            }
        }
    }
}
