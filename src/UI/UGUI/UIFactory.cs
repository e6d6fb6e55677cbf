/*
 * Builds UI GameObjects under a given parent for catalog items, inventory items and currency
 * amounts. Awake keeps a single instance and indexes its mainList prefabs by name in a static
 * dictionary. Every item path runs through CreateItemImpl. Gun perks, guns, characters and
 * currencies get dedicated prefabs unless a card icon is requested. Other items are built from the
 * JSON "graphic" array in CatalogItem.CustomData, which is searched for the entry that matches the
 * requested GraphicType, with fallbacks. That entry names a base sprite, extra sprites, labels and
 * a scale, and can pull in the first bundled item.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using PlayFab.ClientModels;
using PlayFab.Json;
using Shared.Models;
using UnityEngine;

namespace UI.UGUI
{
    public class UIFactory : MonoBehaviour
    {
        /// <summary>
        /// Each value is chosen from JSON through its matching TYPE_CODE string in StringToType.
        /// </summary>
        public enum GraphicType
        {
            SimpleSprite = 0,
            CardContent = 100,
            CardIcon = 200,
            DailyReward = 300,
            ShopProduct = 400,
            Offers = 500,
            Workshop = 600
        }

        /// <summary>
        /// Keys read from CustomData: "graphic" holds an array of entries, each with a "type" plus
        /// any of the sprite, sprites, labels, scale, counter and showBundleItems keys; label
        /// entries use "prefab" and "text".
        /// </summary>
        public const string DATA_CODE_GRAPHIC = "graphic";
        public const string DATA_CODE_TYPE = "type";
        public const string DATA_CODE_SPRITE_NAME = "sprite";
        public const string DATA_CODE_SPRITES_NAME = "sprites";
        public const string DATA_CODE_SHOW_BUNDLE_ITEMS = "showBundleItems";
        public const string DATA_CODE_SCALE = "scale";
        public const string DATA_CODE_LABELS_LIST = "labels";
        public const string DATA_CODE_LABEL_PREFAB_NAME = "prefab";
        public const string DATA_CODE_LABEL_TEXT = "text";
        public const string DATA_CODE_COUNTER = "counter";

        /// <summary>
        /// Matched exactly and case-sensitively by StringToType; any other string, or a missing
        /// one, maps to SimpleSprite.
        /// </summary>
        protected const string TYPE_CODE_SIMPLE_SPRITE = "simple";
        protected const string TYPE_CODE_CARD_CONTENT = "cardContent";
        protected const string TYPE_CODE_CARD_ICON = "cardIcon";
        protected const string TYPE_CODE_CARD_DAILY_REWARD = "dailyR";
        protected const string TYPE_CODE_SHOP_PRODUCT = "shopProduct";
        protected const string TYPE_CODE_OFFERS = "offers";
        protected const string TYPE_CODE_WORKSHOP = "workshop";

        /// <summary>
        /// Looked up by GameObject name, so the names of these prefabs are the sprite names used in
        /// CustomData.
        /// </summary>
        public GameObject[] mainList;
        public GameObject gunUpgradeBtn;
        public GameObject characterRenderTexturePrefab;
        public GameObject emptyWidget;

        /// <summary>
        /// The singleton instance; the static builders read gunUpgradeBtn,
        /// characterRenderTexturePrefab and emptyWidget through it and return null or fail while it
        /// is unset.
        /// </summary>
        protected static UIFactory This;

        /// <summary>
        /// Static, so it outlives any one instance; it is filled only by the instance that becomes
        /// This.
        /// </summary>
        protected static Dictionary<string, GameObject> mainDictionary = new Dictionary<string, GameObject>();

        [UsedImplicitly]
        private void Awake()
        {
            // A repeated Awake on the current singleton does nothing; a second instance destroys
            // its whole GameObject, and its mainList is never indexed.
            if (This == this)
                return;
            if (This != null)
                Destroy(gameObject);
            else 
            {
                This = this;
                InitSprites();
            }
        }

        [UsedImplicitly]
        private void Start()
        {
            // Keeps the singleton's object across scene loads.
            DontDestroyOnLoad(This.gameObject);
        }

        protected void InitSprites() 
        {
            foreach (var go in mainList) 
            {
                // The indexer overwrites, so when two prefabs share a name the later one in
                // mainList wins without an error.
                mainDictionary[go.name] = go;
            }
        }
        
        
        
        /// <summary>
        /// Builds a plain prefab by name; unknown names are logged and give null.
        /// </summary>
        public static GameObject CreateItem(string spriteName, GameObject parent)
        {
            GameObject spritePrefab = GetSpritePrefab(spriteName);
            if (spritePrefab == null)
            {
                Core.Debug.LogErrorUI("Unnown graphic sprite: " + spriteName);
                return null;
            }
            GameObject gameObject = UIHelper.AddChild(parent, spritePrefab);
            return gameObject;
        }

        /// <summary>
        /// Builds an inert preview of an upgradable item button: both click callbacks are cleared,
        /// selection is turned off and weapon visuals are refreshed when present, before
        /// ConfigureForPreview. The prefab must carry a UIHandler.
        /// </summary>
        public static GameObject CreateUnlockableItem(string itemId, GameObject parent)
        {
            var buttonPrefab = GameButtonPrefabs.UpgradableItemIdToButton(itemId);
            if (buttonPrefab == null)
            {
                Core.Debug.LogError("Item prefab is null with id = " + itemId);
                return null;
            }

            var gameObject = UIHelper.AddChild(parent, buttonPrefab);

            var weaponHandler = gameObject.GetComponent<UIHandler>();
            weaponHandler.onClick = weaponHandler.onDoubleClick = null;
            weaponHandler.Selection = false;

            var weaponUiHandler = gameObject.GetComponent<WeaponUIHandler>();
            if (weaponUiHandler != null)
                weaponUiHandler.Refresh();

            weaponHandler.ConfigureForPreview();

            return gameObject;
        }


        public static GameObject CreateItem(ItemInstance itemInstance, GameObject parent, GraphicType targetType=GraphicType.SimpleSprite)
        {
            // Resolves the instance's catalog entry by version and id; if that gives null,
            // CreateItemImpl logs and returns null.
            CatalogItem catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(itemInstance.CatalogVersion, itemInstance.ItemId);
            return CreateItemImpl(catalogItem, itemInstance, parent, targetType);
        }

        /// <summary>
        /// The callback runs only for items of class "chest", after creation, and receives the node
        /// even when it is null.
        /// </summary>
        public static GameObject CreateItem(CatalogItem catalogItem, GameObject parent, GraphicType targetType=GraphicType.SimpleSprite, Action<GameObject> callback=null)
        {
            var node = CreateItemImpl(catalogItem, null, parent, targetType);
            if (catalogItem != null)
            {
                if (catalogItem.ItemClass == "chest")
                {
                    callback?.Invoke(node);
                }
            }

            return node;
        }

        /// <summary>
        /// Currency names other than "GD" and "MO" give a null fake item, so CreateItemImpl logs
        /// and returns null.
        /// </summary>
        public static GameObject CreateCurrencyVisual(string currencyName, int currencyCount, GameObject parent)
        {
            CatalogItem fakeCatalogItem = GetFakeCatalogItemForCurrency(currencyName, currencyCount);
            return CreateItem(fakeCatalogItem, parent, GraphicType.Offers);
        }

        public static GameObject CreateCurrencyVisual(CatalogItem fakeCatalogItem, GameObject parent)
        {
            return CreateItem(fakeCatalogItem, parent, GraphicType.Offers);
        }

        /// <summary>
        /// The amount travels as its decimal string in CustomData (500 becomes "500"), which
        /// CreateGraphicForCurrency parses back with int.Parse.
        /// </summary>
        public static CatalogItem GetFakeCatalogItemForCurrency(string currencyName, int currencyAmount)
        {
            if (currencyName != "GD" && currencyName != "MO")
            {
                Core.Debug.LogError("Wrong currency to create!");
                return null;
            }
            var catalogItem = new CatalogItem
            {
                ItemClass = "currency",
                ItemId = currencyName,
                CustomData = currencyAmount.ToString()
            };
            return catalogItem;
        }

        /// <summary>
        /// Resolution order: a special prefab for the item class (skipped for CardIcon), then the
        /// JSON entry for targetType, then, only when no entry matches, the first bundled item
        /// through this same method. When all of these fail, the final CreateItem call receives
        /// null data and returns null.
        /// </summary>
        protected static GameObject CreateItemImpl(CatalogItem catalogItem, ItemInstance itemInstance, GameObject parent, GraphicType targetType = GraphicType.SimpleSprite)
        {
            if (catalogItem == null)
            {
                Core.Debug.LogErrorUI("Wrong CreateItem() CatalogItem!");
                return null;
            }
            // For CardIcon, guns, characters and currencies also use only their JSON icon entry.
            if (targetType != GraphicType.CardIcon)
            {
                GameObject specialGraphicGameObject = CreateSpecialSprite(catalogItem, itemInstance, parent, targetType);
                if (specialGraphicGameObject != null)
                {
                    return specialGraphicGameObject;
                }
            }
            JsonObject graphicData = GetGraphicData(catalogItem.CustomData, targetType); 
            if (graphicData == null)
            {
                // The recursion keeps the same targetType, so a bundle whose first item is itself
                // a bundle resolves further down the chain.
                GameObject bundleItems = TryCreateBundleItems(catalogItem, parent, targetType);
                if (bundleItems != null)
                {
                    return bundleItems;
                }
            }
            GameObject gameObject = CreateItem(graphicData, parent, catalogItem, itemInstance, targetType);
            return gameObject;
        }

        /// <summary>
        /// Uses only the first bundled item and ignores the rest.
        /// </summary>
        protected static GameObject TryCreateBundleItems(CatalogItem catalogItem, GameObject parent, GraphicType targetType=GraphicType.SimpleSprite)
        {
            if (catalogItem.IsBundle())
            {
                var item = catalogItem.GetFirstBundledItem();
                if (item != null)
                {
                    return CreateItemImpl(item, null, parent, targetType);
                }
            }
            return null;
        }

        /// <summary>
        /// ItemClass is matched exactly; any other class returns null, which sends CreateItemImpl
        /// to the JSON path.
        /// </summary>
        protected static GameObject CreateSpecialSprite(CatalogItem catalogItem, ItemInstance itemInstance, GameObject parent, GraphicType graphicType)
        {
            switch (catalogItem.ItemClass)
            {
                case "GunPerk":
                    return CreateGunUpgrade(parent, catalogItem, itemInstance, graphicType);
                case "Gun":
                    return CreateGun(parent, catalogItem, itemInstance, graphicType);
                case "character":
                    return CreateCharacterRenderTexture(parent, catalogItem);
                case "currency":
                    return CreateGraphicForCurrency(parent, catalogItem);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Layers the entry onto one root. The root is the base sprite, or the emptyWidget
        /// placeholder when there is no usable "sprite". Then come the first bundled item when
        /// "showBundleItems" is present, then each "sprites" entry, then each "labels" entry.
        /// Entries that are not JSON objects are skipped.
        /// </summary>
        protected static GameObject CreateItem(JsonObject graphicData, GameObject parent, CatalogItem catalogItem, ItemInstance itemInstance, GraphicType targetType = GraphicType.SimpleSprite)
        {
            if (graphicData == null)
            {
                return null;
            }
            GameObject gameObject = CreateSprite(graphicData, parent);
            if (gameObject == null)
            {
                // Scale is applied here only for the placeholder, because CreateSprite has already
                // scaled a real base sprite.
                gameObject = UIHelper.AddChild(parent, This.emptyWidget);
                ProcessSpriteScale(gameObject, graphicData);
            }
            if (graphicData.ContainsKey(DATA_CODE_SHOW_BUNDLE_ITEMS))
            {
                // Only the key's presence is checked; its value is never read.
                TryCreateBundleItems(catalogItem, gameObject, targetType);
            }
            if (graphicData.ContainsKey(DATA_CODE_SPRITES_NAME))
            {
                JsonArray sprites = graphicData[DATA_CODE_SPRITES_NAME] as JsonArray;
                foreach (var spriteData in sprites)
                {
                    JsonObject jsonObject = spriteData as JsonObject;
                    if (jsonObject == null)
                    {
                        continue;
                    }
                    CreateSprite(jsonObject, gameObject ?? parent);
                }
            }
            if (graphicData.ContainsKey(DATA_CODE_LABELS_LIST))
            {
                JsonArray sprites = graphicData[DATA_CODE_LABELS_LIST] as JsonArray;
                foreach (var spriteData in sprites)
                {
                    JsonObject jsonObject = spriteData as JsonObject;
                    if (jsonObject == null)
                    {
                        continue;
                    }
                    CreateLabel(jsonObject, gameObject ?? parent);
                }
            }
            return gameObject;
        }

        /// <summary>
        /// Inserts the prefab with AddFirstChild, not AddChild as labels are. Returns null without
        /// a log when "sprite" is missing, and with a log when the name is unknown.
        /// </summary>
        protected static GameObject CreateSprite(JsonObject graphicData, GameObject parent)
        {
            if (graphicData == null)
            {
                return null;
            }
            GameObject createdObject = null;
            if (graphicData.ContainsKey(DATA_CODE_SPRITE_NAME))
            {
                GameObject spritePrefab = GetSpritePrefab(graphicData[DATA_CODE_SPRITE_NAME] as string);
                if (spritePrefab == null)
                {
                    Core.Debug.LogErrorUI("Unnown graphic sprite: " + graphicData[DATA_CODE_SPRITE_NAME]);
                }
                else
                {
                    createdObject = UIHelper.AddFirstChild(parent, spritePrefab);
                    ProcessSpriteScale(createdObject, graphicData);
                }
            }
            return createdObject;
        }

        /// <summary>
        /// "text" goes through Convert.ToString, so numeric values work; it is written to the first
        /// Text component under the label.
        /// </summary>
        protected static GameObject CreateLabel(JsonObject graphicData, GameObject parent)
        {
            if (graphicData == null)
            {
                return null;
            }
            GameObject createdObject = null;
            if (graphicData.ContainsKey(DATA_CODE_LABEL_PREFAB_NAME))
            {
                GameObject spritePrefab = GetSpritePrefab(graphicData[DATA_CODE_LABEL_PREFAB_NAME] as string);
                if (spritePrefab == null)
                {
                    Core.Debug.LogErrorUI("Unnown graphic label prefab: " + graphicData[DATA_CODE_LABEL_PREFAB_NAME]);
                }
                else
                {
                    createdObject = UIHelper.AddChild(parent, spritePrefab);
                    if (createdObject)
                    {
                        if (graphicData.ContainsKey(DATA_CODE_LABEL_TEXT))
                        {
                            var text = createdObject.GetComponentInChildren<UnityEngine.UI.Text>();
                            if (text != null)
                            {
                                text.text = Convert.ToString(graphicData[DATA_CODE_LABEL_TEXT]);
                            }
                        }
                        ProcessSpriteScale(createdObject, graphicData);
                    }
                }
            }
            return createdObject;
        }

        /// <summary>
        /// Parses CustomData again for this type's entry; without an entry or a "scale" key,
        /// nothing changes.
        /// </summary>
        protected static void TryProcessSpriteScale(GameObject createdObject, CatalogItem catalogItem, GraphicType graphicType)
        {
            JsonObject graphicData = GetGraphicData(catalogItem.CustomData, graphicType);
            ProcessSpriteScale(createdObject, graphicData);
        }

        /// <summary>
        /// The counter is converted to a string and then parsed as an int, so JSON 3 and "3" both
        /// give 3. Any other text makes Int32.Parse throw. The button must carry a
        /// GunUpgradeUIHandler.
        /// </summary>
        protected static void ProcessGunUpgradeCounter(GameObject createdObject, CatalogItem catalogItem, GraphicType graphicType)
        {
            JsonObject graphicData = GetGraphicData(catalogItem.CustomData, graphicType);
            if (graphicData != null && graphicData.ContainsKey(DATA_CODE_COUNTER))
            {
                var counterString = Convert.ToString(graphicData[DATA_CODE_COUNTER]);
                var counterValue = Int32.Parse(counterString);
                createdObject.GetComponent<GunUpgradeUIHandler>().ShowCountForce(counterValue);
            }
        }

        /// <summary>
        /// Applies a uniform scale. For strings, a comma is replaced by a dot and the result parsed
        /// with the invariant culture, so "0,75" gives localScale (0.75, 0.75, 0.75). Other values,
        /// such as a JSON number 1.5, are converted directly.
        /// </summary>
        protected static void ProcessSpriteScale(GameObject createdObject, JsonObject graphicData)
        {
            if (createdObject == null || graphicData == null || !graphicData.ContainsKey(DATA_CODE_SCALE))
            {
                return;
            }
            var scaleValue = graphicData[DATA_CODE_SCALE];
            var scale = 0.0f;
            if (scaleValue is string)
                scale = Convert.ToSingle(graphicData[DATA_CODE_SCALE].ToString().Replace(",", "."), CultureInfo.InvariantCulture);
            else scale = Convert.ToSingle(graphicData[DATA_CODE_SCALE]);
            createdObject.transform.localScale = Vector3.one * scale;
        }

        /// <summary>
        /// Passes the item id and the possibly null inventory instance to the button, then applies
        /// the scale and counter from this type's JSON entry.
        /// </summary>
        protected static GameObject CreateGunUpgrade(GameObject parent, CatalogItem catalogItem, ItemInstance itemInstance, GraphicType graphicType)
        {
            if (This == null)
            {
                return null;
            }
            GameObject button = UIHelper.AddChild(parent, This.gunUpgradeBtn);
            button.GetComponent<GunUpgradeUIHandler>().SetUpgrade(catalogItem.ItemId, itemInstance);
            TryProcessSpriteScale(button, catalogItem, graphicType);
            ProcessGunUpgradeCounter(button, catalogItem, graphicType);
            return button;
        }

        protected static GameObject CreateGun(GameObject parent, CatalogItem catalogItem, ItemInstance itemInstance, GraphicType graphicType)
        {
            // Without an inventory instance, the catalog id fills both leading arguments alongside
            // an empty array; with one, the model comes from the inventory gun data. Either way,
            // GunId picks the button prefab.
            InGameGunModel gunModel;
            if (itemInstance == null)
            {
                gunModel = new InGameGunModel(catalogItem.ItemId, catalogItem.ItemId, new string[0]);
            }
            else
            {
                gunModel = new InGameGunModel(new PlayFabInventoryGuns.GunData(itemInstance));
            }
            GameObject gameObject = UIHelper.AddChild(parent, GameButtonPrefabs.WeaponIdToButton(gunModel.GunId));
            gameObject.GetComponent<WeaponUIHandler>().Refresh();
            TryProcessSpriteScale(gameObject, catalogItem, graphicType);
            return gameObject;
        }

        protected static GameObject CreateCharacterRenderTexture(GameObject parent, CatalogItem catalogItem)
        {
            if (This == null)
            {
                return null;
            }
            // The creator builds the render texture for the catalog id onto the object just
            // created.
            GameObject gameObject = UIHelper.AddChild(parent, This.characterRenderTexturePrefab);
            CharacterRenderTextureCreator renderTextureCreator = gameObject.GetComponent<CharacterRenderTextureCreator>();
            renderTextureCreator.CreateCharacterRenderTexture(catalogItem.ItemId, gameObject);
            return gameObject;
        }

        /// <summary>
        /// Thresholds are inclusive. For MO, 100 gives "Shop-Money-01", 1500 gives "Shop-Money-03"
        /// and 30000 gives "Shop-Money-04". For GD, 5000 gives "Shop-Details-02". CustomData must
        /// hold an integer string, or int.Parse throws.
        /// </summary>
        static private GameObject CreateGraphicForCurrency(GameObject parent, CatalogItem catalogItem)
        {
            if (This == null)
            {
                return null;
            }
            var spriteName = string.Empty;
            var count = int.Parse(catalogItem.CustomData);
            if (catalogItem.ItemId == "MO")
            {
                spriteName += "Shop-Money-0";
                if(count <= 100)
                {
                    spriteName += "1";
                }
                else if(count <= 1200)
                {
                    spriteName += "2";
                }
                else if(count  <= 26000)
                {
                    spriteName += "3";
                }
                else
                {
                    spriteName += "4";
                }
            }
            else if (catalogItem.ItemId == "GD")
            {
                spriteName += "Shop-Details-0";
                if(count <= 2000)
                {
                    spriteName += "1";
                }
                else if(count  <= 20000)
                {
                    spriteName += "2";
                }
                else
                {
                    spriteName += "3";
                }
            }

            var itemPrefab = GetSpritePrefab(spriteName);
            var itemPanel = UIHelper.AddChild(parent, itemPrefab);
            return itemPanel;
        }

        /// <summary>
        /// True when the name matches a prefab indexed from mainList.
        /// </summary>
        public static bool ContainsSprite(string spriteName)
        {
            return GetSpritePrefab(spriteName) != null;
        }

        /// <summary>
        /// Maps JSON "type" strings to GraphicType; null and unknown strings both return
        /// SimpleSprite.
        /// </summary>
        protected static GraphicType StringToType(string typeString)
        {
            switch (typeString)
            {
                case TYPE_CODE_SIMPLE_SPRITE:
                    return GraphicType.SimpleSprite;
                case TYPE_CODE_CARD_CONTENT:
                    return GraphicType.CardContent;
                case TYPE_CODE_CARD_ICON:
                    return GraphicType.CardIcon;
                case TYPE_CODE_CARD_DAILY_REWARD:
                    return GraphicType.DailyReward;
                case TYPE_CODE_SHOP_PRODUCT:
                    return GraphicType.ShopProduct;
                case TYPE_CODE_OFFERS:
                    return GraphicType.Offers;
                case TYPE_CODE_WORKSHOP:
                    return GraphicType.Workshop;
            }
            return GraphicType.SimpleSprite;
        }

        /// <summary>
        /// Keeps the first entry for each type and logs later duplicates; entries without "type"
        /// are skipped. Lookup then falls back by target: Offers tries Offers, CardContent, then
        /// SimpleSprite; Workshop tries Workshop, Offers, then SimpleSprite. Example: entries
        /// "cardContent" and "simple" give the cardContent entry for Offers and the simple entry
        /// for Workshop. Returns null when there is no "graphic" key or nothing matches.
        /// </summary>
        protected static JsonObject GetGraphicData(string customDataString, GraphicType targetType)
        {
            var customData = JsonWrapper.DeserializeObject<JsonObject>(customDataString);
            if (customData != null && customData.ContainsKey(DATA_CODE_GRAPHIC))
            {
                JsonArray graphics = customData[DATA_CODE_GRAPHIC] as JsonArray;
                Dictionary<GraphicType, JsonObject> typeToGraphicData = new Dictionary<GraphicType, JsonObject>();
                foreach (var graphic in graphics)
                {
                    JsonObject graphicObj = graphic as JsonObject;
                    if (graphicObj == null || !graphicObj.ContainsKey(DATA_CODE_TYPE))
                    {
                        continue;
                    }
                    // Unknown type strings become SimpleSprite, so they compete with a "simple"
                    // entry and can be logged as duplicates.
                    var graphicType = StringToType(graphicObj[DATA_CODE_TYPE] as string);
                    if (!typeToGraphicData.ContainsKey(graphicType))
                    {
                        typeToGraphicData.Add(graphicType, graphicObj);
                    }
                    else
                    {
                        Core.Debug.LogError(String.Format("Card with type = {0} already has in collection", graphicType));
                    }
                }
                
                switch (targetType)
                {
                    // Returning here skips the SimpleSprite fallback below, so an item without an
                    // icon entry gives null and CreateItemImpl moves on to its first bundled item.
                    case GraphicType.CardIcon: // NOTE: only icon
                        if (typeToGraphicData.ContainsKey(targetType))
                        {
                            return typeToGraphicData[targetType];
                        }
                        return null;

                    case GraphicType.DailyReward:
                        if (typeToGraphicData.ContainsKey(GraphicType.DailyReward))
                        {
                            return typeToGraphicData[GraphicType.DailyReward];
                        }
                        break;

                    case GraphicType.ShopProduct:
                        if (typeToGraphicData.ContainsKey(GraphicType.ShopProduct))
                        {
                            return typeToGraphicData[GraphicType.ShopProduct];
                        }
                        break;

                    case GraphicType.Offers:
                        if (typeToGraphicData.ContainsKey(GraphicType.Offers))
                        {
                            return typeToGraphicData[GraphicType.Offers];
                        }
                        if (typeToGraphicData.ContainsKey(GraphicType.CardContent))
                        {
                            return typeToGraphicData[GraphicType.CardContent];
                        }
                        break;

                    case GraphicType.Workshop:
                        if (typeToGraphicData.ContainsKey(GraphicType.Workshop))
                        {
                            return typeToGraphicData[GraphicType.Workshop];
                        }
                        if (typeToGraphicData.ContainsKey(GraphicType.Offers))
                        {
                            return typeToGraphicData[GraphicType.Offers];
                        }
                        break;
                    
                    case GraphicType.CardContent:
                        if (typeToGraphicData.ContainsKey(GraphicType.CardContent))
                        {
                            return typeToGraphicData[GraphicType.CardContent];
                        }
                        break;

                    case GraphicType.SimpleSprite:
                        break;

                    default:
                        Core.Debug.LogErrorUI(String.Format("Unnown graphic type: {0}", targetType));
                        break;
                }
                
                // The shared fallback for every target except CardIcon.
                if (typeToGraphicData.ContainsKey(GraphicType.SimpleSprite))
                {
                    return typeToGraphicData[GraphicType.SimpleSprite];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for names not indexed from mainList.
        /// </summary>
        protected static GameObject GetSpritePrefab(string prefabName)
        {
            if (mainDictionary.ContainsKey(prefabName))
            {
                return mainDictionary[prefabName];
            }
            return null;
        }
    }
}
