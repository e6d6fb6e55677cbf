using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The main menu's progress part: the lobby, the heroes and their choice, statistics and
    /// season, upgrades, the armory and loadout, the workshop and miners, the library.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// Sets the serialized fields of the progress objects that the scene file would hold.
        /// </summary>
        static partial void SetProgressSceneFields(Component component)
        {
            switch (component.GetType().FullName)
            {
                case "UI.UGUI.LibraryPanel":
                    SetField(component, "newsPanel", AddChild(component, "UI.UGUI.TitleNewsPanel", false).gameObject);
                    // The glossary holds one category, blank as the rest of the scene's content.
                    var libraryData = AddChild(component, "UI.UGUI.LibraryData");
                    var categories = Array.CreateInstance(Game.GetType("UI.UGUI.LibraryPanel+LibraryCategorySpecification"), 1);
                    var category = Activator.CreateInstance(categories.GetType().GetElementType());
                    CreateSerializedObjects(category);
                    categories.SetValue(category, 0);
                    SetField(libraryData, "categories", categories);
                    SetField(component, "libraryData", libraryData);
                    break;
                case "UI.UGUI.GameButtonPrefabs":
                    // The hero art is a blank image, the one every hero falls back to.
                    var heroSprite = Child(Assets(), "CharacterSprite");
                    heroSprite.AddComponent<UnityEngine.UI.Image>();
                    SetField(component, "characterSprites", new[] { heroSprite });
                    // A blank button for each gun of the catalog and each ability of the title's settings.
                    var weaponButtons = new List<GameObject>();
                    foreach (var item in PlayFab.Internal.PlayFabStandIn.Catalog)
                    {
                        if (item.ItemClass == "Gun")
                        {
                            var weaponButton = Prefab("UI.UGUI.WeaponUIHandler");
                            SetField(weaponButton, "GunId", item.ItemId);
                            AddComponent(weaponButton.gameObject, "UI.UGUI.DescriptionUnit");
                            // Its art and the back of its rank are blank images.
                            ((GameObject)GetField(weaponButton, "weaponSprite")).AddComponent<UnityEngine.UI.Image>();
                            var rankOptions = Array.CreateInstance(weaponButton.GetType().GetField("ranksOptions").FieldType.GetElementType(), 1);
                            var rankOption = rankOptions.GetValue(0);
                            SetField(rankOption, "backSpriteObj", Child(weaponButton.transform, "RankBack"));
                            ((GameObject)GetField(rankOption, "backSpriteObj")).AddComponent<UnityEngine.UI.Image>();
                            rankOptions.SetValue(rankOption, 0);
                            SetField(weaponButton, "ranksOptions", rankOptions);
                            weaponButtons.Add(weaponButton.gameObject);
                        }
                    }
                    SetField(component, "weapons", weaponButtons.ToArray());
                    var abilityButtons = new List<GameObject>();
                    var gameplayItems = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, List<List<string>>>>(PlayFab.Internal.PlayFabStandIn.TitleData["unlockableItemsInfo"]);
                    foreach (var ability in gameplayItems.GetValueOrDefault("abilities") ?? new List<List<string>>())
                    {
                        var abilityButton = Prefab("UI.UGUI.AbilityUIHandler");
                        abilityButton.name = "Button_" + ability[0];
                        SetField(abilityButton, "abilityId", ability[0]);
                        abilityButtons.Add(abilityButton.gameObject);
                    }
                    SetField(component, "abilities", abilityButtons.ToArray());
                    // The upgrade cards of the armory, the universal gun art they show, and a perk icon for each
                    // perk of the catalog.
                    SetField(component, "gunUpgrade", Prefab("UI.UGUI.GunUpgradeUIHandler").gameObject);
                    var universalGun = Prefab("UI.UGUI.SpriteIdUIHandler");
                    SetField(universalGun, "id", (string)Game.GetType("UI.UGUI.GunUpgradeUIHandler").GetField("WEAPON_ID_UNIVERSAL").GetValue(null));
                    SetField(component, "guns", new[] { universalGun.gameObject });
                    var perkButtons = new List<GameObject>();
                    foreach (var item in PlayFab.Internal.PlayFabStandIn.Catalog)
                    {
                        if (item.ItemClass == "GunPerk")
                        {
                            var perkButton = Prefab("UI.UGUI.PerkUIHandler");
                            SetField(perkButton, "ids", new[] { item.ItemId });
                            perkButtons.Add(perkButton.gameObject);
                        }
                    }
                    SetField(component, "perks", perkButtons.ToArray());
                    // The custom buttons that the code names: an item's level label and the glow of a perk being
                    // upgraded.
                    var levelLabel = Child(Assets(), "UpgradableItemLevel");
                    Child(levelLabel.transform, "Label").AddComponent<UnityEngine.UI.Text>();
                    SetField(component, "customButtons", new[] { levelLabel, Child(Assets(), "iconPerkUpdateGlow") });
                    // The overlay of an item being unlocked: its glow and its timer.
                    var unlockOverlay = Child(component.transform, "unlockItemOverlay");
                    SetField(component, "unlockItemOverlay", unlockOverlay);
                    Child(unlockOverlay.transform, "UnlockingSelectionGlow");
                    Child(unlockOverlay.transform, "UnlockingTimeoutLabel").AddComponent<UnityEngine.UI.Text>();
                    break;
                case "UI.UGUI.CharactersPanel":
                    // The hero's buy button with its prices, in game money with the money's icon, and in the
                    // store's money.
                    var buyButton = Child(component.transform, "buyCharacterButton");
                    buyButton.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(Listener(component, "OnClickBuyCharacterButton"));
                    SetField(component, "buyCharacterButton", buyButton);
                    SetField(component, "buyCharacterMoneyPrices", new[] { Child(buyButton.transform, "MoneyPrice").AddComponent<UnityEngine.UI.Text>() });
                    SetField(component, "moneySprites", new[] { Child(buyButton.transform, "MoneySprite").AddComponent<UnityEngine.UI.Image>() });
                    SetField(component, "buyCharacterRealPrices", new[] { Child(buyButton.transform, "RealPrice").AddComponent<UnityEngine.UI.Text>() });
                    break;
                case "UI.UGUI.CharacterLobbyHandler":
                    // The selection mark shows only on the selected tile.
                    var selectionMark = Child(component.transform, "selectionSprite");
                    selectionMark.SetActive(false);
                    SetField(component, "selectionSprite", selectionMark);
                    break;
                case "UI.UGUI.WorkshopPanel":
                    // The loading overlay plays its showing.
                    var workshopLoading = Child(component.transform, "loadingPanel");
                    workshopLoading.AddComponent<Animator>();
                    workshopLoading.SetActive(false);
                    SetField(component, "loadingPanel", workshopLoading);
                    break;
                case "UI.UGUI.MinerUIHandler":
                    // The miner's title is a localized text.
                    var minerTitle = Child(component.transform, "titleText");
                    SetField(component, "titleText", minerTitle.AddComponent<UnityEngine.UI.Text>());
                    AddComponent(minerTitle, "Assets.Scripts.UI.Common.UILocalizedText");
                    break;
                case "UI.UGUI.WorkshopLobbyButton":
                    var workshopButton = Child(component.transform, "mainButton").AddComponent<UnityEngine.UI.Button>();
                    workshopButton.onClick.AddListener(Listener(component, "OnClick"));
                    SetField(component, "mainButton", workshopButton);
                    break;
                case "UI.UGUI.MinerLobbyButton":
                    var minerButton = Child(component.transform, "button").AddComponent<UnityEngine.UI.Button>();
                    minerButton.onClick.AddListener(Listener(component, "OnButtonClick"));
                    SetField(component, "button", minerButton);
                    break;
                case "UI.UGUI.CharacterSelectionPanel":
                    // The tiles of the heroes that can be granted, and the button that takes the picked one.
                    var grantTiles = AddChild(component, "UI.UGUI.CharactersPanel", false);
                    SetField(grantTiles, "panelState", Enum.Parse(Game.GetType("UI.UGUI.CharactersPanelState"), "GrantNewCharacter"));
                    grantTiles.gameObject.SetActive(true);
                    var pickButton = Child(component.transform, "PickButton").AddComponent<UnityEngine.UI.Button>();
                    pickButton.onClick.AddListener(Listener(component, "OnPickCharacter"));
                    break;
                case "UI.UGUI.RankUIHandler":
                    // The badge's layouts of one to five places for the stars and the tier marks, and
                    // one background and tier mark for every rank.
                    var layoutType = component.GetType().GetNestedType("StarPositions");
                    foreach (var layoutsName in new[] { "starPositions", "rankTierProgressPositions" })
                    {
                        var layouts = Array.CreateInstance(layoutType, 5);
                        for (var i = 0; i < layouts.Length; i++)
                        {
                            var places = new Transform[i + 1];
                            for (var j = 0; j < places.Length; j++)
                            {
                                places[j] = Child(component.transform, layoutsName + i + "-" + j).transform;
                            }
                            var layout = Activator.CreateInstance(layoutType);
                            SetField(layout, "positions", places);
                            layouts.SetValue(layout, i);
                        }
                        SetField(component, layoutsName, layouts);
                    }
                    foreach (var (spritesName, objectName) in new[] { ("backSprites", "rankBack"), ("rankTierProgressSprites", "rankTierProgressElement") })
                    {
                        var sprites = Array.CreateInstance(component.GetType().GetField(spritesName).FieldType.GetElementType(), 1);
                        var sprite = sprites.GetValue(0);
                        SetField(sprite, objectName, Child(spritesName == "backSprites" ? component.transform : Assets(), objectName));
                        sprites.SetValue(sprite, 0);
                        SetField(component, spritesName, sprites);
                    }
                    break;
                case "UI.UGUI.MatchGamePanel":
                    // The lobby is drawn on its canvas, on which a loadout button is dragged.
                    component.gameObject.AddComponent<Canvas>();
                    var notWorkshopObjects = Child(component.transform, "NotWorkshopObjects");
                    SetField(component, "notWorkshopObjectsToDisable", new[] { notWorkshopObjects });
                    // The lobby's workshop and miner entries and its list of miners on sale; the workshop and
                    // the miner's window, shown objects whose content the code shows and hides.
                    foreach (var entryName in new[] { "UI.UGUI.WorkshopLobbyButton", "UI.UGUI.MinerLobbyButton", "UI.UGUI.MinersPanel" })
                    {
                        AddChild(notWorkshopObjects.transform, Game.GetType(entryName));
                    }
                    AddChild(component, "UI.UGUI.WorkshopPanel");
                    AddChild(component, "UI.UGUI.MinerInfoPanel");
                    // The loadout screen: its panel, selectors and slots on one object, which animates its slots.
                    var equipment = Child(component.transform, "equipment");
                    var equipmentParts = new List<Component>();
                    foreach (var partName in new[] { "UI.UGUI.EquipmentAnimator", "UI.UGUI.SelectEquipment", "UI.UGUI.EquipmentSlotsController", "UI.UGUI.CharacterEquipmentPanel" })
                    {
                        equipmentParts.Add(equipment.AddComponent(Game.GetType(partName)));
                    }
                    foreach (var part in equipmentParts)
                    {
                        CreateSerializedObjects(part);
                        SetSceneFields(part);
                        CreateWidgets(part);
                    }
                    SetField(component, "equipment", equipment);
                    break;
                case "UI.UGUI.SelectEquipment":
                    // A grid of buttons for each kind of item, a drop area whose buttons can be dragged; the
                    // abilities' grid also holds the hero's own abilities.
                    foreach (var selectorName in new[] { "weaponsSelector", "abilitiesSelector", "towersSelector", "reinforcementsSelector" })
                    {
                        var selector = AddChild(component, selectorName == "abilitiesSelector" ? "UI.UGUI.EquipmentSelectorAbilitiesSelection" : "UI.UGUI.EquipmentSelectorGrid");
                        selector.name = selectorName;
                        AddComponent((GameObject)GetField(selector, "grid"), "UI.UGUI.DragAndDropArea");
                        SetField(component, selectorName, selector);
                    }
                    break;
                case "UI.UGUI.EquipmentSlotsController":
                    // The map's slot; the ability slots, the first two for the hero's own abilities, in the
                    // drop zone that takes an ability dropped on them; the common slots, the first for the
                    // hero's own gun.
                    var abilityDropZone = AddChild(component, "UI.UGUI.EquipmentSlotsDropZone");
                    foreach (var (slotsName, count, unique) in new[] { ("mapsSlots", 1, 0), ("abilitySlots", 3, 2), ("commonSlots", 4, 1) })
                    {
                        var slotList = (System.Collections.IList)GetField(component, slotsName);
                        for (var i = 0; i < count; i++)
                        {
                            var slot = AddChild(slotsName == "abilitySlots" ? abilityDropZone : component, "UI.UGUI.EquipmentSlot");
                            slot.name = slotsName + i;
                            SetField(slot, "isUniqueSlot", i < unique);
                            slotList.Add(slot);
                        }
                    }
                    break;
                case "UI.UGUI.EquipmentAnimator":
                    // The two slot panels slide, and their buttons are images.
                    foreach (var panelName in new[] { "abilitiesPanel", "commonPanel" })
                    {
                        SetField(component, panelName, AddChild(component, "UI.UGUI.PanelHider").gameObject);
                    }
                    foreach (var buttonName in new[] { "abilitiesButton", "commonButton" })
                    {
                        SetField(component, buttonName, Child(component.transform, buttonName).AddComponent<UnityEngine.UI.Image>());
                    }
                    break;
                case "UI.UGUI.UpgradesDescriptionPanel":
                    // An item's level rows stand in the content of a scroll view.
                    var levelsScroll = Child(component.transform, "upgradeItemsScrollRect").AddComponent<UnityEngine.UI.ScrollRect>();
                    var levelRows = Child(levelsScroll.transform, "upgradeItemsContainer");
                    levelsScroll.content = (RectTransform)levelRows.transform;
                    SetField(component, "upgradeItemsScrollRect", levelsScroll);
                    SetField(component, "upgradeItemsContainer", levelRows);
                    break;
                case "UI.UGUI.StatisticsPanel":
                    // The season's window, shown by the season reward button.
                    SetField(component, "seasonRewardWindow", AddChild(component, "UI.UGUI.SeasonRewardPanel", false).gameObject);
                    break;
                case "Assets.Scripts.UI.RoadMap.RoadMapFrontendPanel":
                    // The road is in the content of a scroll view; its line parts are a prefab.
                    var roadScroll = Child(component.transform, "ScrollView").AddComponent<UnityEngine.UI.ScrollRect>();
                    var roadContent = Child(roadScroll.transform, "scrollContent");
                    roadScroll.content = (RectTransform)roadContent.transform;
                    SetField(component, "scrollContent", roadContent);
                    SetField(component, "roadMapHolder", Child(roadContent.transform, "roadMapHolder"));
                    SetField(component, "frontendRoadMapPrefab", Prefab("Assets.Scripts.UI.ResultScreen.RoadMapLinePartHandler").gameObject);
                    break;
                case "Assets.Scripts.UI.ResultScreen.RoadMapLinePartHandler":
                    // A line part plays the experience progress along its five level points, each with
                    // a place for a small and a big item.
                    component.gameObject.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("AnimatorControllers/RoadMapLinePart");
                    var levelPoints = (System.Collections.IList)GetField(component, "levelPoints");
                    var pointType = levelPoints.GetType().GetGenericArguments()[0];
                    for (var i = 0; i < 5; i++)
                    {
                        var point = Activator.CreateInstance(pointType);
                        CreateSerializedObjects(point);
                        SetField(point, "levelPoint", Child(component.transform, "LevelPoint" + i));
                        SetField(point, "tilePartAnimationProgress", (i + 1) / 5f);
                        var itemSlots = (System.Collections.IList)GetField(point, "itemSlots");
                        foreach (var background in Enum.GetValues(Game.GetType("Assets.Scripts.UI.ResultScreen.GameplayItemBackgroundType")))
                        {
                            var itemSlot = Activator.CreateInstance(itemSlots.GetType().GetGenericArguments()[0]);
                            SetField(itemSlot, "backgroundType", background);
                            SetField(itemSlot, "itemPosition", Activator.CreateInstance(Game.GetType("Assets.Scripts.UI.ResultScreen.LevelItemPosition"), 0f, 0f));
                            itemSlots.Add(itemSlot);
                        }
                        levelPoints.Add(point);
                    }
                    break;
                case "SolleTia.CharacterUpgrades.UI.CharacterUpgradeBlock":
                    // A row for each characteristic that a hero's upgrades hold.
                    var characteristics = (System.Collections.IDictionary)GetField(Activator.CreateInstance(Game.GetType("SolleTia.CharacterUpgrades.CharacterUpgradeCharacteristics"), string.Empty), "characteristics");
                    var rows = Array.CreateInstance(Game.GetType("SolleTia.CharacterUpgrades.UI.UpgradeCharacteristicsElement"), characteristics.Count);
                    var rowIndex = 0;
                    foreach (string characteristicName in characteristics.Keys)
                    {
                        var row = AddChild(component, rows.GetType().GetElementType().FullName);
                        row.name = characteristicName;
                        SetField(row, "characteristicsName", characteristicName);
                        rows.SetValue(row, rowIndex++);
                    }
                    SetField(component, "upgradeCharacteristicsElements", rows);
                    // The chips window sells packs of one, five and ten chips.
                    var chipsWindow = Child(component.transform, "buyChipsWindow");
                    SetField(component, "buyChipsWindow", chipsWindow);
                    var chipPacks = Array.CreateInstance(component.GetType().GetField("buyChipsButtons", BindingFlags.Instance | BindingFlags.NonPublic).FieldType.GetElementType(), 3);
                    for (var i = 0; i < chipPacks.Length; i++)
                    {
                        var chipPack = Activator.CreateInstance(chipPacks.GetType().GetElementType());
                        SetField(chipPack, "ChipsCount", new[] { 1, 5, 10 }[i]);
                        SetField(chipPack, "PackButton", AddChild(chipsWindow.transform, Game.GetType("SolleTia.CharacterUpgrades.UI.BuyChipPackButton")));
                        chipPacks.SetValue(chipPack, i);
                    }
                    SetField(component, "buyChipsButtons", chipPacks);
                    // The loading overlay plays its showing.
                    var loading = Child(component.transform, "loadingObject");
                    loading.AddComponent<Animator>();
                    SetField(component, "loadingObject", loading);
                    break;
                case "SolleTia.CharacterUpgrades.UI.UpgradeStatsLineController":
                    // The bars of the current and the next level, and the next value's label.
                    foreach (var lineName in new[] { "currentLine", "predictionLine" })
                    {
                        SetField(GetField(component, lineName), "ProgressImage", Child(component.transform, lineName).AddComponent<UnityEngine.UI.Image>());
                    }
                    var nextValue = Child(component.transform, "nextValueText");
                    nextValue.AddComponent<UnityEngine.UI.Text>();
                    SetField(component, "nextValueTextRectTransform", nextValue.GetComponent<RectTransform>());
                    break;
                case "SolleTia.CharacterUpgrades.UI.UpgradeCharacteristicsElement":
                    // The row's "+" and "-" buttons.
                    var increase = AddChild(component, "SolleTia.CharacterUpgrades.IncreaseCharacteristicsButton");
                    increase.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Listener(component, "IncreaseCharacteristics"));
                    SetField(component, "increaseCharacteristicsButton", increase);
                    var decrease = Child(component.transform, "decreaseButton").AddComponent<UnityEngine.UI.Button>();
                    decrease.onClick.AddListener(Listener(component, "DecreaseCharacteristics"));
                    SetField(component, "decreaseButton", decrease);
                    break;
            }
        }
    }
}
