using System;
using System.Collections.Generic;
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
                    // The overlay of an item being unlocked: its glow and its timer.
                    var unlockOverlay = Child(component.transform, "unlockItemOverlay");
                    SetField(component, "unlockItemOverlay", unlockOverlay);
                    Child(unlockOverlay.transform, "UnlockingSelectionGlow");
                    Child(unlockOverlay.transform, "UnlockingTimeoutLabel").AddComponent<UnityEngine.UI.Text>();
                    break;
                case "UI.UGUI.CharacterSelectionPanel":
                    // The tiles of the heroes that can be granted, and the button that takes the picked one.
                    var grantTiles = AddChild(component, "UI.UGUI.CharactersPanel", false);
                    SetField(grantTiles, "panelState", Enum.Parse(Game.GetType("UI.UGUI.CharactersPanelState"), "GrantNewCharacter"));
                    grantTiles.gameObject.SetActive(true);
                    var pickButton = Child(component.transform, "PickButton").AddComponent<UnityEngine.UI.Button>();
                    pickButton.onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), component, "OnPickCharacter"));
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
                    SetField(component, "notWorkshopObjectsToDisable", new[] { Child(component.transform, "NotWorkshopObjects") });
                    break;
            }
        }
    }
}
