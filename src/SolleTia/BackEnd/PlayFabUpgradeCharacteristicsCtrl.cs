/*
 * Mirrors the player's upgrade state, stored as JSON in PlayFab read-only user data, into
 * in-memory dictionaries, and runs the cloud-script calls that start or finish item upgrades.
 * Whenever user data or equipment refreshes, SetCharactersUpgrades rebuilds per-character
 * characteristic upgrades and per-category item upgrades, then raises onSetCharactersUpgrades and
 * OnCharacteristicsSaved. Items whose timed upgrade is still running go into a pending map, and
 * Update polls that map each frame to raise OnItemUpgraded once per item when its timer completes.
 * Static queries read from the single Instance set in Awake, so they return defaults or null until
 * that component exists and has parsed data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolleTia.CharacterUpgrades;
using UnityEngine;
using JetBrains.Annotations;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using Random = UnityEngine.Random;
using UI.UGUI;



namespace SolleTia.BackEnd
{
    /// <summary>
    /// Pairs one characteristic of one character with its current upgrade state, for example the
    /// random pick offered by GetRandomUpgradableCharacteristic.
    /// </summary>
    public class UpgradeCharacterInfo
    {
        public string CharacterId;
        public string CharcateristicsName;
        public CharacteristicsValue CharacteristicsValue;
    }

    /// <summary>
    /// Pairs a gameplay item with its category and upgrade state, as built by AddAllItemsIntoList.
    /// </summary>
    public class UpgradeItemInfo
    {
        public string ItemId;
        public GameplayItemType ItemType;
        public CharacteristicsValue CharacteristicsValue;

        /// <summary>
        /// Returns true only when all four gates pass: the category matches, a purchasable item is
        /// owned, a unique item's character is available, and the item's required level is not
        /// above the player's current level. The first gate that fails returns false and skips the
        /// remaining checks.
        /// </summary>
        public bool IsCorrectItem(GameplayItemType itemType)
        {
            if (this.ItemType != itemType)
                return false;

            // Items that are not purchasable skip the ownership check entirely.
            if (Network.Purchases.PurchaseManagers.PurchasableItemsManager.IsPurchasableItem(ItemId)
                    && !Network.Purchases.PurchaseManagers.PurchasableItemsManager.PlayerHasItem(ItemId))
                return false;

            if (UI.UGUI.UniqueItemsManager.IsUniqueItem(ItemId))
            {
                string characterId = UI.UGUI.UniqueItemsManager.GetCharacterIdByUniqueItem(ItemId);
                if (!PlayFabCharacterCtrl.IsAvailableCharacter(characterId))
                    return false;
            }

            // Example: with requiredLevel 5 and currentLevel 4 the item is rejected, and at
            // currentLevel 5 it passes.
            var itemInfo = UnlockableItemsManager.GetGameplayItemInfo(ItemId);
            if (itemInfo.requiredLevel > PlayFabUserInfoCtrl.currentLevel)
                return false;

            return true;
        }
    }

    public class PlayFabUpgradeCharacteristicsCtrl : MonoBehaviour
    {
        private const string UpgradesTitleName = "playerUnlockableUpgradeItems";
        private const string UpgradesCharacteristicsName = "upgrades";
        private const string CHIPS_LEVEL = "chipsLevel";

        /// <summary>
        /// Raw JSON string of the last upgrades record parsed. SetCharactersUpgrades compares it
        /// with fresh user data to skip re-parsing unchanged data.
        /// </summary>
        private string lastUpgradesKey;

        public delegate void FinishUpdateAction();

        /// <summary>
        /// Keyed by character id. Each value holds that character's characteristics, filled from
        /// "upgrades" entries in the JSON.
        /// </summary>
        public Dictionary<string, CharacterUpgradeCharacteristics> CharactersUpgrades = new Dictionary<string, CharacterUpgradeCharacteristics>();
        /// <summary>
        /// The four item maps are keyed by item id and rebuilt from the "abilities", "towers",
        /// "reinforcements" and "guns" JSON sections.
        /// </summary>
        private Dictionary<string, CharacteristicsValue> abilitiesUpgrades = new Dictionary<string, CharacteristicsValue>();
        private Dictionary<string, CharacteristicsValue> towerssUpgrades = new Dictionary<string, CharacteristicsValue>();
        private Dictionary<string, CharacteristicsValue> reinforcementsUpgrades = new Dictionary<string, CharacteristicsValue>();
        private Dictionary<string, CharacteristicsValue> weaponsUpgrades = new Dictionary<string, CharacteristicsValue>();

        /// <summary>
        /// Items whose timed upgrade was still running when parsed. Update drains an entry once its
        /// upgrade completes.
        /// </summary>
        private Dictionary<string, CharacteristicsValue> upgradedNowItems = new Dictionary<string, CharacteristicsValue>();
        /// <summary>
        /// Scratch buffer used by Update, because removing entries from a dictionary while
        /// enumerating it throws.
        /// </summary>
        private List<string> upgradedItemsForRemove = new List<string>();

        public static PlayFabUpgradeCharacteristicsCtrl Instance { get; private set; }

        public static event Action OnCharacteristicsSaved;
        public static event Action<string> OnItemUpgraded;

        public static int ChipsLevel { get { return chipsLevel; } }
        /// <summary>
        /// Read from the "chipsLevel" user-data key on each full parse and reset to 0 when that key
        /// is absent.
        /// </summary>
        private static int chipsLevel = 0;

        public static Action onSetCharactersUpgrades;

        /// <summary>
        /// Registers as the shared instance, so a second instance would replace the first. It also
        /// re-parses upgrades whenever read-only data or equipment updates, and makes
        /// EquipmentManager.UpdateTalents run after every parse.
        /// </summary>
        void Awake()
        {
            Instance = this;

            PlayFabUserInfoCtrl.onUpdateReadOnlyData += SetCharactersUpgrades;
            PlayFabEquipmentCtrl.onUpdateEquipment += SetCharactersUpgrades;
            onSetCharactersUpgrades += EquipmentManager.UpdateTalents;
        }

        [UsedImplicitly]
        void Update()
        {
            // Early exits keep the per-frame cost small while no upgrade is pending.
            if (upgradedNowItems.Count <= 0)
                return;

            foreach (var keyValue in upgradedNowItems)
            {
                if (keyValue.Value.IsUnderUpgradeAndUpgraded)
                    upgradedItemsForRemove.Add(keyValue.Key);
            }

            if (upgradedItemsForRemove.Count <= 0)
                return;

            // Because each finished item is removed here, OnItemUpgraded fires once per item per
            // parse. A later SetCharactersUpgrades can re-add the item only if the data still
            // shows it as running.
            foreach (var itemId in upgradedItemsForRemove)
            {
                upgradedNowItems.Remove(itemId);
                if (OnItemUpgraded != null)
                    OnItemUpgraded(itemId);
            }
            upgradedItemsForRemove.Clear();
        }

        /// <summary>
        /// Resolves a characteristic's value for a level. Passing -1, the default, uses the
        /// character's stored current level. A character with no stored upgrades leaves -1, which
        /// is the same input GetMinCharacteristicValue uses. Speed is passed 100 as the out
        /// modifier, and every other type is passed 1.
        /// </summary>
        public static float GetCharacteristicValue(string characterId, Core.Upgrades.CharacteristicType type, int newLevel = -1)
        {
            int result = newLevel;
            CharacterUpgradeCharacteristics characteristic = GetCharacteristic(characterId);
            if (characteristic != null && result == -1)
                result = characteristic.characteristics[Core.Upgrades.UpgradesHandler.GetCharacteristicId(type)].GetCurrentLevel();

            return Core.Upgrades.UpgradesHandler.GetFloatUpgradeValue(result, characterId, type, type == Core.Upgrades.CharacteristicType.Speed ? 100 : 1, 0);
        }

        /// <summary>
        /// String-keyed variant: the field index and out modifier come from the characteristic id
        /// instead of the type. Example: "Rage" gives field index 3 and modifier 100, "Life" gives
        /// 0 and 1, and "Damage" gives 0 and 100.
        /// </summary>
        public static float GetCharacteristicValue(string characterId, string characteristicId, int newLevel = -1)
        {
            int result = newLevel;
            CharacterUpgradeCharacteristics characteristic = GetCharacteristic(characterId);
            // Indexing characteristics throws if the character's entry lacks this id.
            if (characteristic != null && result == -1)
                result = characteristic.characteristics[characteristicId].GetCurrentLevel();

            int fieldIndex = GetFieldIndex(characteristicId);
            int outModificator = GetOutModificator(characteristicId);
            return Core.Upgrades.UpgradesHandler.GetFloatUpgradeValue(result, characterId, characteristicId, outModificator, fieldIndex);
        }

        /// <summary>
        /// Always asks the handler for level -1, whatever the player's stored level is.
        /// </summary>
        public static float GetMinCharacteristicValue(string characterId, Core.Upgrades.CharacteristicType type)
        {
            return Core.Upgrades.UpgradesHandler.GetFloatUpgradeValue(-1, characterId, type, type == Core.Upgrades.CharacteristicType.Speed ? 100 : 1, 0);
        }

        public static float GetMinCharacteristicValue(string characterId, string characteristicId)
        {
            int fieldIndex = GetFieldIndex(characteristicId);
            int outModificator = GetOutModificator(characteristicId);
            return Core.Upgrades.UpgradesHandler.GetFloatUpgradeValue(-1, characterId, characteristicId, outModificator, fieldIndex);
        }

        private static int GetFieldIndex(string characteristicId)
        {
            return characteristicId == "Rage" ? 3 : 0;
        }

        private static int GetOutModificator(string characteristicId)
        {
            return characteristicId == "Life" ? 1 : 100;
        }

        /// <summary>
        /// Returns null rather than throwing when there is no instance, no data, or no entry for
        /// this character, so callers fall back to the level they passed.
        /// </summary>
        private static CharacterUpgradeCharacteristics GetCharacteristic(string charaterId)
        {
            if (Instance == null || Instance.CharactersUpgrades == null || Instance.CharactersUpgrades.Count <= 0 || !Instance.CharactersUpgrades.ContainsKey(charaterId))
                return null;

            return Instance.CharactersUpgrades[charaterId];
        }
      
        /// <summary>
        /// Picks one characteristic at random among those the character could upgrade now. A
        /// character with no stored entry gets a freshly generated random info instead. Returns
        /// null when there are no free chips or nothing qualifies.
        /// </summary>
        public static UpgradeCharacterInfo GetRandomUpgradableCharacteristic(string characterName)
        {
            if (!Instance.CharactersUpgrades.ContainsKey(characterName))
                return GenerateCharacterInfo(characterName);

            var currentUpgrades = Instance.CharactersUpgrades[characterName]; 

            int playersAmountChips = currentUpgrades.GetFreeChipsCount();
            if (playersAmountChips <= 0)
                return null;

           var upgradableCharacteristics = new List<UpgradeCharacterInfo>();
           foreach (var characteristic in currentUpgrades.characteristics)
           {
                // A characteristic whose upgrade is already running is not offered again.
                if (characteristic.Value.IsUnderUpgrade)
                    continue;

                // This cap keeps the next-level index inside the cost list. Example: with 4 costs,
                // level 3 is skipped, and level 2 reads the cost at index 3.
                if (characteristic.Value.GetCurrentLevel() >= ChipsUpgradeSystem.ChipsCharacteristicsCosts.Count - 1)
                    continue;

                int costOfUpgrade = ChipsUpgradeSystem.ChipsCharacteristicsCosts[characteristic.Value.GetCurrentLevel() + 1];
                // Chips must strictly exceed the cost. Example: 5 free chips and a cost of 5 does
                // not qualify, while 6 chips does.
                if (playersAmountChips > costOfUpgrade)
                        upgradableCharacteristics.Add(new UpgradeCharacterInfo() { CharacterId = characterName, CharcateristicsName = characteristic.Key, CharacteristicsValue = characteristic.Value });
           }

            return upgradableCharacteristics.Count == 0 ? null : upgradableCharacteristics[Random.Range(0, upgradableCharacteristics.Count)];
        }

        /// <summary>
        /// Chooses one of five fixed characteristic names uniformly and pairs it with a default
        /// CharacteristicsValue, which is not stored anywhere.
        /// </summary>
        public static UpgradeCharacterInfo GenerateCharacterInfo(string characterName)
        {
            string[] characteristicNames = new string[] { "Ultimate", "Damage", "Speed", "Rage", "Life" };
            UpgradeCharacterInfo info = new UpgradeCharacterInfo() { CharacterId = characterName, CharcateristicsName = characteristicNames[Random.Range(0, characteristicNames.Length)], CharacteristicsValue = new CharacteristicsValue() };
            return info;
        }

        /// <summary>
        /// Gathers every gun, ability, tower and reinforcement item and keeps only those not at max
        /// level whose detail upgrade cost the player can pay in "GD". Of those, it returns all
        /// items tied at the lowest price. Example: affordable prices 30, 20 and 20 return the two
        /// items at 20. If nothing is affordable, the list is empty.
        /// </summary>
        public static List<UpgradeItemInfo> GetAllUpgradeItemsWithMinimalPrice()
        {
            var allUpgradeItems = new List<UpgradeItemInfo>();
            AddAllItemsIntoList(allUpgradeItems, GameplayItemType.GunType);
            AddAllItemsIntoList(allUpgradeItems, GameplayItemType.AbilityType);
            AddAllItemsIntoList(allUpgradeItems, GameplayItemType.TowerType);
            AddAllItemsIntoList(allUpgradeItems, GameplayItemType.ReinforcementType);

            var minValueList = new List<UpgradeItemInfo>();
            int minPrise = int.MaxValue;
            foreach (var item in allUpgradeItems)
            {
                if (item.CharacteristicsValue.IsMaxLevelItem)
                    continue;

                int price = UpgradeItems.GetDetailsUpgradeCost(item.ItemId);
                if (!PlayFabUserInfoCtrl.ValidateCurrency("GD", price))
                    continue;

                // Starting minPrise at int.MaxValue makes the first affordable item always take
                // the "lower price" branch.
                if (price > minPrise)
                    continue;

                // A new lowest price discards every earlier candidate.
                if (price < minPrise)
                {
                    minValueList.Clear();
                    minValueList.Add(item);
                    minPrise = price;
                    continue;
                }
             
                if (price == minPrise)
                    minValueList.Add(item);
            }
            return minValueList;
        }


        /// <summary>
        /// Appends to the caller's list without clearing it. Items with no stored upgrade still get
        /// a default CharacteristicsValue.
        /// </summary>
        public static void AddAllItemsIntoList(List<UpgradeItemInfo> resultList, GameplayItemType itemType)
        {
            var tuningItems = UnlockableItemsManager.GetAllGameplayItemWithType(itemType);
            foreach (var item in tuningItems)
            {
                CharacteristicsValue currentUpgrades = GetUpgradeItem(item.itemId);   
                resultList.Add(new UpgradeItemInfo() { ItemId = item.itemId, ItemType = itemType, CharacteristicsValue = currentUpgrades });
            }
        }

        /// <summary>
        /// Searches abilities, towers, reinforcements, then weapons, and the first map containing
        /// the id wins. An unknown id, or a missing instance, yields a new default value that is
        /// not stored, so changes to it are not kept.
        /// </summary>
        public static CharacteristicsValue GetUpgradeItem(string itemId)
        {
            if (Instance == null || Instance.abilitiesUpgrades == null || Instance.weaponsUpgrades == null || Instance.towerssUpgrades == null || Instance.reinforcementsUpgrades == null)
                return new CharacteristicsValue();
            
            if (Instance.abilitiesUpgrades.ContainsKey(itemId))
                return Instance.abilitiesUpgrades[itemId];

            if (Instance.towerssUpgrades.ContainsKey(itemId))
                return Instance.towerssUpgrades[itemId];

            if (Instance.reinforcementsUpgrades.ContainsKey(itemId))
                return Instance.reinforcementsUpgrades[itemId];

            if (Instance.weaponsUpgrades.ContainsKey(itemId))
                return Instance.weaponsUpgrades[itemId];

            return new CharacteristicsValue();
        }

        /// <summary>
        /// Rebuilds all upgrade state from the "playerUnlockableUpgradeItems" user-data JSON. Its
        /// "upgrades" section holds character characteristics, and four more sections hold item
        /// upgrades.
        /// </summary>
        public void SetCharactersUpgrades()
        {
            // When the raw JSON equals the last parsed string, parsing and OnCharacteristicsSaved
            // are skipped and chipsLevel is not re-read. Listeners of onSetCharactersUpgrades are
            // still notified.
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(UpgradesTitleName)
                && lastUpgradesKey == PlayFabUserInfoCtrl.userReadOnlyData[UpgradesTitleName].Value)
            {
                if (onSetCharactersUpgrades != null)
                    onSetCharactersUpgrades();

                return;
            }

            // All maps, including pending upgrades, are cleared before the key-presence check. So
            // when the key is missing, listeners see empty state, while lastUpgradesKey and
            // chipsLevel keep their previous values.
            CharactersUpgrades.Clear();
            abilitiesUpgrades.Clear();
            towerssUpgrades.Clear();
            reinforcementsUpgrades.Clear();
            weaponsUpgrades.Clear();

            upgradedNowItems.Clear();
            upgradedItemsForRemove.Clear();

            if (!PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(UpgradesTitleName))
            {
                if (onSetCharactersUpgrades != null)
                    onSetCharactersUpgrades();

                return;
            }

            // Recorded before parsing, so if parsing then throws, the next call with the same
            // string takes the unchanged-data shortcut.
            lastUpgradesKey = PlayFabUserInfoCtrl.userReadOnlyData[UpgradesTitleName].Value;

            string upgradesJsonStr = PlayFabUserInfoCtrl.userReadOnlyData?[UpgradesTitleName]?.Value;
            JsonObject upgradesJson = JsonWrapper.DeserializeObject<JsonObject>(upgradesJsonStr);

            if (upgradesJson.ContainsKey(UpgradesCharacteristicsName))
            {
                JsonObject charactersCharacteristics =
                    JsonWrapper.DeserializeObject<JsonObject>(upgradesJson[UpgradesCharacteristicsName].ToString());
                foreach (var pair in charactersCharacteristics)
                {
                    string key = pair.Key;
                    // Keys have the form "characteristic_character" and split at the first
                    // underscore. Example: "Damage_hero_a" gives characteristic "Damage" and
                    // character "hero_a". A key without an underscore makes IndexOf return -1, and
                    // Substring then throws.
                    int index = key.IndexOf("_");
                    string characteristicId = key.Substring(0, index);
                    string characterId = key.Substring(index + 1, key.Length - index - 1);

                    if (!CharactersUpgrades.ContainsKey(characterId))
                        CharactersUpgrades.Add(characterId, new CharacterUpgradeCharacteristics(characterId));

                    JsonObject characteristic = JsonWrapper.DeserializeObject<JsonObject>(pair.Value.ToString());
                    int level = Convert.ToInt32(characteristic["Level"]);

                    DateTime time = new DateTime();
                    bool isTimeActive = false;
                    // An empty "Time" means no running timer: the time stays the default DateTime
                    // and is flagged inactive. Otherwise it is read as Java epoch milliseconds.
                    var timeStr = characteristic["Time"].ToString();
                    if (!string.IsNullOrEmpty(timeStr))
                    {
                        time = MathHelper.ToDateTimeFromJavaMilliseconds(Convert.ToInt64(timeStr));
                        isTimeActive = true;
                    }

                    CharactersUpgrades[characterId].UpdateCharacteristicById(characteristicId, level, time, isTimeActive);
                }
            }

            if (upgradesJson.ContainsKey("abilities"))
                ParseItemsUpgrades("abilities", abilitiesUpgrades, upgradesJson);

            if (upgradesJson.ContainsKey("towers"))
                ParseItemsUpgrades("towers", towerssUpgrades, upgradesJson);

            if (upgradesJson.ContainsKey("reinforcements"))
                ParseItemsUpgrades("reinforcements", reinforcementsUpgrades, upgradesJson);

            if (upgradesJson.ContainsKey("guns"))
                ParseItemsUpgrades("guns", weaponsUpgrades, upgradesJson);


            // This event fires before chipsLevel is refreshed below, so its handlers still see the
            // previous chips level. OnCharacteristicsSaved handlers see the new one.
            if (onSetCharactersUpgrades != null)
                onSetCharactersUpgrades();

            chipsLevel = 0;
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(CHIPS_LEVEL))
                chipsLevel = Int32.Parse(PlayFabUserInfoCtrl.userReadOnlyData[CHIPS_LEVEL].Value);

            if (OnCharacteristicsSaved != null)
                OnCharacteristicsSaved();
        }

        /// <summary>
        /// Creates and stores an empty entry when the character has none. Callers therefore always
        /// get a non-null object, and the dictionary grows as a side effect.
        /// </summary>
        public CharacterUpgradeCharacteristics GetCharacterUpgradeCharacteristics(string characterName)
        {
            if (!CharactersUpgrades.ContainsKey(characterName))
                CharactersUpgrades.Add(characterName, new CharacterUpgradeCharacteristics(characterName));
            
            return CharactersUpgrades[characterName];
        }

        /// <summary>
        /// Falls back to the selected character when none is given. It returns false for an empty
        /// id or an unavailable character; otherwise it checks free chips, creating an empty entry
        /// if needed.
        /// </summary>
        public bool HasAnyChips(string character = null)
        {
            var characterId = character ?? EquipmentManager.SelectedCharacterId;
            if (string.IsNullOrEmpty(characterId))
                return false;
            
            var available = PlayFabCharacterCtrl.IsAvailableCharacter(characterId);
            if (!available)
                return false;
            
            var characterUpgrades = GetCharacterUpgradeCharacteristics(characterId);
            return characterUpgrades.GetFreeChipsCount() > 0;
        }

        /// <summary>
        /// Counts only characters that are currently available. Chips set on an unavailable
        /// character do not make this return true.
        /// </summary>
        public bool PlayerSpentAnyChips()
        {
            var availableCharacters = new List<string>();
            
            foreach (var character in PlayFabCharacterCtrl.CharactersInfo)
            {
                if (PlayFabCharacterCtrl.IsAvailableCharacter(character.id))
                    availableCharacters.Add(character.id);
            }
            
            foreach (var character in CharactersUpgrades)
            {
                if (availableCharacters.Contains(character.Key) && character.Value.GetSettedChipsCount() > 0)
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// Each item entry carries "Level" and "Time" fields. Adding to the target map throws if an
        /// item id repeats, which depends on the map having been cleared by SetCharactersUpgrades
        /// first.
        /// </summary>
        private void ParseItemsUpgrades(string upgradesKey, Dictionary<string, CharacteristicsValue> targetUprgades, JsonObject upgradesJson)
        {
            JsonObject upgrades = JsonWrapper.DeserializeObject<JsonObject>(upgradesJson[upgradesKey].ToString());
            foreach (var pair in upgrades)
            {
                string itemId = pair.Key;
                JsonObject itemStateJson = JsonWrapper.DeserializeObject<JsonObject>(pair.Value.ToString());   
                DateTime time = new DateTime();
                bool isTimeActive = false;
                string timeStr = itemStateJson["Time"].ToString();
                int level = Convert.ToInt32(itemStateJson["Level"]);
                if (!string.IsNullOrEmpty(timeStr))
                {
                    time = MathHelper.ToDateTimeFromJavaMilliseconds(Convert.ToInt64(timeStr));
                    isTimeActive = true;
                }

                CharacteristicsValue currentUpgrades = new CharacteristicsValue();
                currentUpgrades.UpdateCharacteristics(level, time, isTimeActive);
                targetUprgades.Add(itemId, currentUpgrades);

                // Only items whose upgrade is running and not yet done are queued for Update to
                // watch.
                if (currentUpgrades.IsUnderUpgradeButNotUpgradedYet)
                    upgradedNowItems.Add(itemId, currentUpgrades);
            }
        }

        /// <summary>
        /// Returns whichever pending item the dictionary enumerates first, or null when nothing is
        /// pending.
        /// </summary>
        public static string GetCurrentUpgradableItemId()
        {
            if (Instance == null || Instance.upgradedNowItems == null || Instance.upgradedNowItems.Count == 0)
                return null;

            return Instance.upgradedNowItems.FirstOrDefault().Key;
        }

        /// <summary>
        /// Returns the first characteristic, across all characters, whose activation time is still
        /// after the server time, or null if none is.
        /// </summary>
        public static UpgradeCharacterInfo GetCurrentUpgradableCharacteristic()
        {
            if (Instance == null)
                return null;

            foreach (var item in Instance.CharactersUpgrades.Values)
            {
                foreach (var keyValue in item.characteristics)
                {
                    if (PlayFabCtrl.ServerTime < keyValue.Value.TimeToActivate)
                        return new UpgradeCharacterInfo() { CharacterId = item.CharacterName, CharcateristicsName = keyValue.Key, CharacteristicsValue = keyValue.Value };
                }
            }
            return null;
        }

        /// <summary>
        /// Asks the "StartUpgrade" cloud script to begin upgrading an item, optionally buying
        /// missing scrap. On status "OK" it refreshes user info before reporting success, so
        /// onFinish runs only after the new upgrade data has been re-read. Other outcomes report
        /// failure with a localized message.
        /// </summary>
        public static void StartUpgradeItem(string itemId, string itemClass, Action<bool, string> onFinish, bool buyMissingScrap = false)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "StartUpgrade",
                SpecificRevision = 782,
                FunctionParameter = new { itemId, itemClass, buyMissingScrap }
            };

            Action<ExecuteCloudScriptResult> onFinished = (ExecuteCloudScriptResult result) =>
            {
                try
                {
                    var resultJson = result.FunctionResult as JsonObject;
                    if (resultJson != null && resultJson.ContainsKey("status"))
                    {
                        if (resultJson["status"] as string == "OK")
                        {
                            // The success callback ignores the refresh's bool result and always
                            // reports true.
                            PlayFabUserInfoCtrl.UpdateUserInfo((bool b) =>
                            {
                                if (onFinish != null)
                                    onFinish(true, String.Empty);
                            }, true, true);

                            // These metrics run as soon as the script replies, not after the
                            // refresh. The level and cost are therefore read from the state held
                            // before the upgrade data is re-read.
                            Core.Metrica.Metrica.ReportEventUpgradeEquip(itemClass, itemId,
                                GetUpgradeItem(itemId).GetCurrentLevel() + 3,
                                UpgradeItems.GetDetailsUpgradeCost(itemId));
                            
                            Core.Metrica.Metrica.ReportEventSoftCurrency(-UpgradeItems.GetDetailsUpgradeCost(itemId), itemId, 
                                Core.Metrica.Metrica.CurrencyCategory.UPGRADE,
                                new[]
                                {
                                    "Upgrade",
                                    itemClass
                                });
                            return;
                        }
                        else if (resultJson.ContainsKey("messageValue"))
                        {
                            if (onFinish != null)
                                onFinish(false, Localization.Get(resultJson["messageValue"] as string, true));
                        }
                    }

                    // Also covers a null or non-object result. Example: status "FAIL" with no
                    // "messageValue" reaches this block and reports the default error title.
                    if (resultJson == null || !resultJson.ContainsKey("messageValue"))
                    {
                        if (onFinish != null)
                            onFinish(false, Localization.Get("notification_error_view_default_title", true));
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception: " + result.FunctionResult + " || " + e);
                    if (onFinish != null)
                        onFinish(false, Localization.Get("notification_error_view_default_title", true));
                }
            };

            // Transport or API errors go to the shared error handler and are also reported to the
            // caller.
            Action<PlayFabError> onError = (PlayFabError error) =>
            {
                PlayFabErrorCtrl.onError(error);
                if (onFinish != null)
                    onFinish(false, Localization.Get("notification_error_view_default_title", true));
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onFinished, onError);
        }

        /// <summary>
        /// Runs the "ImmediateFinishUpgradeByMoney" cloud script, passing an empty
        /// keyForCopyItemId. Its reply handling matches StartUpgradeItem, but it reports no
        /// metrics.
        /// </summary>
        public static void StartImmediateUpgradeItem(string itemId, string itemClass, Action<bool, string> onFinish)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "ImmediateFinishUpgradeByMoney",
                FunctionParameter = new { itemId = itemId, itemClass = itemClass, keyForCopyItemId = string.Empty },
                SpecificRevision = 782,
            };

            Action<ExecuteCloudScriptResult> onFinished = (ExecuteCloudScriptResult result) =>
            {
                try
                {
                    var resultJson = result.FunctionResult as JsonObject;
                    if (resultJson != null && resultJson.ContainsKey("status"))
                    {
                        if (resultJson["status"] as string == "OK")
                        {
                            PlayFabUserInfoCtrl.UpdateUserInfo((bool b) =>
                            {
                                if (onFinish != null)
                                   onFinish(true, String.Empty);
                            }, true, true);
                            return;
                        }
                        else if (resultJson.ContainsKey("messageValue"))
                        {
                            if (onFinish != null)
                                onFinish(false, Localization.Get(resultJson["messageValue"] as string, true));
                        }
                    }

                    if (resultJson == null || !resultJson.ContainsKey("messageValue"))
                    {
                        if (onFinish != null)
                            onFinish(false, Localization.Get("notification_error_view_default_title", true));
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception: " + result.FunctionResult + " || " + e);
                    if (onFinish != null)
                        onFinish(false, Localization.Get("notification_error_view_default_title", true));
                }
            };

            Action<PlayFabError> onError = (PlayFabError error) =>
            {
                PlayFabErrorCtrl.onError(error);
                if (onFinish != null)
                    onFinish(false, Localization.Get("notification_error_view_default_title", true));
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onFinished, onError);
        }

        /// <summary>
        /// Runs the "FinishMoneyUpgrade" cloud script. Unlike the other two calls, it raises
        /// OnItemUpgraded itself and reports the hard-currency spend, both inside the user-info
        /// refresh callback.
        /// </summary>
        public static void FinishUpgradeItemByMoney(string itemId, string itemClass, Action<bool, string> onFinish)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "FinishMoneyUpgrade",
                SpecificRevision = 782,
                FunctionParameter = new { itemId, itemClass }
            };

            Action<ExecuteCloudScriptResult> onFinished = (ExecuteCloudScriptResult result) =>
            {
                try
                {
                    var resultJson = result.FunctionResult as JsonObject;
                    if (resultJson != null && resultJson.ContainsKey("status"))
                    {
                        if (resultJson["status"] as string == "OK")
                        {
                            PlayFabUserInfoCtrl.UpdateUserInfo((bool b) =>
                            {
                                if (onFinish != null)
                                    onFinish(true, String.Empty);
                                
                                // Raised here directly. The refreshed data is re-parsed by
                                // SetCharactersUpgrades, so Update raises the event only for items
                                // still queued there as pending.
                                if (OnItemUpgraded != null)
                                    OnItemUpgraded(itemId);
                                
                                // The money cost is read after the refresh, so it reflects
                                // whatever UpgradeItems returns for the item at that point.
                                Core.Metrica.Metrica.ReportEventHardCurrency(-UpgradeItems.GetMoneyUpgradeCost(itemId), itemId, 
                                    Core.Metrica.Metrica.CurrencyCategory.UPGRADE, 
                                    new[]
                                    {
                                        "Upgrade",
                                        itemClass
                                    });
                            }, true, true);
                            return;
                        }
                        else if (resultJson.ContainsKey("messageValue"))
                        {
                            if (onFinish != null)
                                onFinish(false, Localization.Get(resultJson["messageValue"] as string, true));
                        }
                    }

                    // Same fallback as the other calls: no result object, or no "messageValue",
                    // yields the default error title.
                    if (resultJson == null || !resultJson.ContainsKey("messageValue"))
                    {
                        if (onFinish != null)
                            onFinish(false, Localization.Get("notification_error_view_default_title", true));
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception: " + result.FunctionResult + " || " + e);
                    if (onFinish != null)
                        onFinish(false, Localization.Get("notification_error_view_default_title", true));
                }
            };

            Action<PlayFabError> onError = (PlayFabError error) =>
            {
                PlayFabErrorCtrl.onError(error);
                if (onFinish != null)
                    onFinish(false, Localization.Get("notification_error_view_default_title", true));
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onFinished, onError);
        }
    }
}
