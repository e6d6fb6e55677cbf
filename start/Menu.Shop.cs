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
                case "UI.UGUI.ShopPanel":
                    // The product prefabs for the handler types that the catalog's items name.
                    var taggedPrefabs = (System.Collections.IList)GetField(component, "tagedPrefabs");
                    foreach (var (handlerType, handlerClass) in new[] { ("Chest", "UI.UGUI.ShopProductUIHandler"), ("Currencies", "UI.UGUI.ShopCurrenciesUIHandler") })
                    {
                        var taggedPrefab = Activator.CreateInstance(taggedPrefabs.GetType().GetGenericArguments()[0]);
                        SetField(taggedPrefab, "handlerType", handlerType);
                        var productPrefab = Prefab(handlerClass);
                        // The price labels, in game money and in the store's money.
                        foreach (var priceName in new[] { "priceObj", "priceRMObj" })
                        {
                            Child(((GameObject)GetField(productPrefab, priceName)).transform, "Label").AddComponent<UnityEngine.UI.Text>();
                        }
                        SetField(taggedPrefab, "prefab", productPrefab.gameObject);
                        taggedPrefabs.Add(taggedPrefab);
                    }
                    // The default category, with its button, shows the catalog's items of its name's tag.
                    var shopInfo = AddChild(component, "UI.UGUI.ShopInfoContainer");
                    var shopCategory = Activator.CreateInstance(Game.GetType("UI.UGUI.ShopCategory"));
                    var categoryName = (string)GetField(component, "defaultCategoryName");
                    SetField(shopCategory, "Name", categoryName);
                    SetField(shopCategory, "ShopGroup", Enum.Parse(Game.GetType("UI.UGUI.ShopGroup"), "None"));
                    SetField(shopCategory, "Button", Child(shopInfo.transform, categoryName));
                    ((GameObject)GetField(shopCategory, "Button")).AddComponent<UnityEngine.UI.Button>();
                    ((List<string>)GetField(shopCategory, "DisplayItemsWithTags")).Add(categoryName);
                    ((System.Collections.IList)GetField(shopInfo, "categories")).Add(shopCategory);
                    SetField(component, "shopInfoContainer", shopInfo);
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
