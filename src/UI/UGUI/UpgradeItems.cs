/*
 * Loads per-item upgrade tables (durations, scrap costs, instant-purchase money costs and levels)
 * from the PlayFab title data entry "upgradableItems" into static dictionaries, one per item
 * category. It then answers cost and duration queries for an item's next upgrade.
 * UpdateUpgradeSystem must run before any query: it empties the dictionaries, stores each
 * category's "common" block, then builds one entry per listed item, filling any list the item
 * omits from its category's common block. Queries find the item's category through
 * UnlockableItemsManager and use the item's own entry or the category's "common" one. They index a
 * list by the current level from PlayFabUpgradeCharacteristicsCtrl plus one, clamped to the list
 * bounds.
 */
using Core.ClientMigration.Math;
using SolleTia.BackEnd;
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    public class UpgradeItems
    {
        //Constants
        private const string UPGRADE_COMMON = "common";

        /// <summary>
        /// JSON field names read from item and common blocks; each field holds an integer array,
        /// while "name" is only skipped as a non-item key inside a category object.
        /// </summary>
        private const string UPGRADE_DURATIONS = "durations";
        private const string UPGRADE_COSTS_SCRAP = "costsScrap";
        private const string UPGRADE_COSTS_MONEY = "costsMoney";
        private const string UPGRADE_COSTS_FOR_IMMEDIATE_MONEY = "costsImmediateMoney";
        private const string UPGRADE_LEVEL = "levels";
        private const string UPGRADE_NAME = "name";

        //Upgrade items
        private static Dictionary<string, UpgradeItemsInfo> commonUpgradeItems;
        /// <summary>
        /// Per-category tables keyed by item id, plus the key "common" for the category default;
        /// they stay null until SetUpgradeItemsCommonByPlayFab meets a valid common block in any
        /// category.
        /// </summary>
        public static Dictionary<string, UpgradeItemsInfo> AbilityUpgradeItems;
        public static Dictionary<string, UpgradeItemsInfo> TowerUpgradeItems;
        public static Dictionary<string, UpgradeItemsInfo> GunUpgradeItems;
        public static Dictionary<string, UpgradeItemsInfo> ReinforcementUpgradeItems;

        //Properties

        public static UpgradeItemsInfo CommonTowerUpgrade
        {
            // The indexer needs a "common" entry, which exists only if the title data gave this
            // category a common block, and throws KeyNotFoundException otherwise; the same holds
            // for the three properties below.
            get { return TowerUpgradeItems[UPGRADE_COMMON]; }
        }

        public static UpgradeItemsInfo CommonAbilityUpgrade
        {
            get { return AbilityUpgradeItems[UPGRADE_COMMON]; }
        }

        public static UpgradeItemsInfo CommonReinforcementUpgrade
        {
            get { return ReinforcementUpgradeItems[UPGRADE_COMMON]; }
        }

        public static UpgradeItemsInfo CommonGunUpgrade
        {
            get { return GunUpgradeItems[UPGRADE_COMMON]; }
        }

        //Public

        public static int GetDetailsUpgradeCost(string itemId)
        {
            // Scrap cost of the next upgrade; an unknown item gives 0 with no log message, unlike
            // the money and duration queries.
            var itemInfo = GetItemInfo(itemId);

            if (itemInfo == null)
            {
                return 0;
            }

            var characteristicsValue = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);

            // Index is current level + 1, clamped: with CostScrap [10, 20, 30], level 1 gives
            // index 2 and cost 30, level 4 also clamps to 30, and level -1 gives index 0 and cost
            // 10.
            return itemInfo.Value.CostScrap[Mathf.Clamp(characteristicsValue.GetCurrentLevel() + 1, 0, itemInfo.Value.CostScrap.Count - 1)];
            
        }

        /// <summary>
        /// Money cost of the next upgrade, computed by SkipsEntitiesMathHelper.CalculateCost from
        /// the duration at current level + 1 (clamped), so it follows the Durations list.
        /// </summary>
        public static int GetMoneyUpgradeCost(string itemId)
        {
            var itemInfo = GetItemInfo(itemId);

            if (itemInfo == null)
            {
                Debug.LogError($"Not find {nameof(UpgradeItemsInfo)} for item with id = {itemId}");
                return 0;
            }

            var characteristicsValue = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);

            return SkipsEntitiesMathHelper.CalculateCost(
                itemInfo.Value.Durations[Mathf.Clamp(characteristicsValue.GetCurrentLevel() + 1, 0, itemInfo.Value.Durations.Count - 1)]);


        }

        /// <summary>
        /// Price to finish the next upgrade at once, read from CostMoneyForImmediateUpgrade at
        /// current level + 1 with the same clamping.
        /// </summary>
        public static int GetMoneyForImmediateUpgradeCost(string itemId)
        {
            var itemInfo = GetItemInfo(itemId);

            if (itemInfo == null)
            {
                Debug.LogError($"Not find {nameof(UpgradeItemsInfo)} for item with id = {itemId}");
                return 0;
            }

            var characteristicsValue = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);

            return itemInfo.Value.CostMoneyForImmediateUpgrade[Mathf.Clamp(characteristicsValue.GetCurrentLevel() + 1, 0, itemInfo.Value.CostMoneyForImmediateUpgrade.Count - 1)];
        }

        /// <summary>
        /// Reads Durations[level + 1], while GetUpgradeDurationForNextLevel reads level + 2; near
        /// the end of the list both clamp to the last entry and return the same value.
        /// </summary>
        public static int GetUpgradeDurationForCurrentLevel(string itemId)
        {
            var characteristicsValue = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            return GetDurationForLevel(itemId, characteristicsValue.GetCurrentLevel() + 1);
        }

        public static int GetUpgradeDurationForNextLevel(string itemId)
        {
            var characteristicsValue = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            return GetDurationForLevel(itemId, characteristicsValue.GetCurrentLevel() + 2);
        }

        private static int GetDurationForLevel(string itemId, int level)
        {
            var itemInfo = GetItemInfo(itemId);
            if (itemInfo == null)
            {
                Debug.LogError($"Not find {nameof(UpgradeItemsInfo)} for item with id = {itemId}");
                return 0;
            }

            return itemInfo.Value.Durations[Mathf.Clamp(level, 0, itemInfo.Value.Durations.Count - 1)];
        }

        /// <summary>
        /// Returns null when UnlockableItemsManager does not know the id or its type is not one of
        /// the four upgradable categories. A known item with no entry of its own falls back to its
        /// category's common block. The category dictionaries must already have been created by
        /// UpdateUpgradeSystem.
        /// </summary>
        private static UpgradeItemsInfo? GetItemInfo(string itemId)
        {
            var item = UnlockableItemsManager.GetGameplayItemInfo(itemId);

            if (item == null)
            {
                return null;
            }

            switch (item.itemType)
            {
                case GameplayItemType.TowerType:
                    if (TowerUpgradeItems.ContainsKey(itemId))
                    {
                        return TowerUpgradeItems[itemId];
                    }
                    else
                    {
                        return CommonTowerUpgrade;
                    }
                case GameplayItemType.ReinforcementType:
                    if (ReinforcementUpgradeItems.ContainsKey(itemId))
                    {
                        return ReinforcementUpgradeItems[itemId];
                    }
                    else
                    {
                        return CommonReinforcementUpgrade;
                    }
                case GameplayItemType.AbilityType:
                    if (AbilityUpgradeItems.ContainsKey(itemId))
                    {
                        return AbilityUpgradeItems[itemId];
                    }
                    else
                    {
                        return CommonAbilityUpgrade;
                    }
                case GameplayItemType.GunType:
                    if (GunUpgradeItems.ContainsKey(itemId))
                    {
                        return GunUpgradeItems[itemId];
                    }
                    else
                    {
                        return CommonGunUpgrade;
                    }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds all tables from title data; when "upgradableItems" is absent it returns before
        /// Clear, so the previously loaded tables stay in use.
        /// </summary>
        public static void UpdateUpgradeSystem()
        {
            if (PlayFabTitleDataCtrl.TitleData == null || !PlayFabTitleDataCtrl.TitleData.ContainsKey("upgradableItems"))
            {
                return;
            }
            // Clear keeps the dictionaries but empties them; without it, the Add calls below would
            // throw ArgumentException for duplicate keys on a second load.
            Clear();
            var upgradeSystem = PlayFab.Json.JsonWrapper.DeserializeObject<PlayFab.Json.JsonObject>(PlayFabTitleDataCtrl.TitleData["upgradableItems"]);
            // Common blocks for every category are loaded before any item block, because
            // SetUpgradeItemsByPlayFab reads commonUpgradeItems[category] for omitted fields and
            // the category dictionaries are created only in the common pass.
            SetUpgradeItemsCommonByPlayFab("abilities", upgradeSystem);
            SetUpgradeItemsCommonByPlayFab("towers", upgradeSystem);
            SetUpgradeItemsCommonByPlayFab("reinforcements", upgradeSystem);
            SetUpgradeItemsCommonByPlayFab("guns", upgradeSystem);
            SetUpgradeItemsByPlayFab("abilities", upgradeSystem);
            SetUpgradeItemsByPlayFab("towers", upgradeSystem);
            SetUpgradeItemsByPlayFab("reinforcements", upgradeSystem);
            SetUpgradeItemsByPlayFab("guns", upgradeSystem);
        }

        /// <summary>
        /// Adds one table per key of the category object, skipping "common", "name" and any value
        /// that is not a JSON object.
        /// </summary>
        private static void SetUpgradeItemsByPlayFab(string constant, PlayFab.Json.JsonObject upgradableItemOptions)
        {
            if (upgradableItemOptions.ContainsKey(constant))
            {
                var entities = upgradableItemOptions[constant] as PlayFab.Json.JsonObject;
                if (entities != null)
                {
                    foreach (var key in entities.Keys)
                    {
                        if (key == UPGRADE_COMMON || key == UPGRADE_NAME) continue;


                        var entity = entities[key] as PlayFab.Json.JsonObject;

                        if (entity != null)
                        {
                            // The entity is turned back into JSON text and parsed as a plain
                            // dictionary, so that each field can be deserialized to List<int> the
                            // same way.
                            var upgradeItems = PlayFab.Json.JsonWrapper.DeserializeObject<Dictionary<string, object>>(entity.ToString());
                            // Each list comes from the item if present, else from the category's
                            // common block. An item giving only "durations" gets its own durations
                            // plus the common scrap, instant-money and level lists. A taken-over
                            // list is the same List instance as the common entry's, so changing
                            // one changes both. commonUpgradeItems[constant] is read only for
                            // missing fields.
                            var upgradeItemsInfo = new UpgradeItemsInfo
                            {
                                Durations = upgradeItems.ContainsKey(UPGRADE_DURATIONS) ? PlayFab.Json.JsonWrapper.DeserializeObject<List<int>>(upgradeItems[UPGRADE_DURATIONS].ToString()) : commonUpgradeItems[constant].Durations,
                                CostScrap = upgradeItems.ContainsKey(UPGRADE_COSTS_SCRAP) ? PlayFab.Json.JsonWrapper.DeserializeObject<List<int>>(upgradeItems[UPGRADE_COSTS_SCRAP].ToString()) : commonUpgradeItems[constant].CostScrap,
                                CostMoneyForImmediateUpgrade = upgradeItems.ContainsKey(UPGRADE_COSTS_FOR_IMMEDIATE_MONEY) ? PlayFab.Json.JsonWrapper.DeserializeObject<List<int>>(upgradeItems[UPGRADE_COSTS_FOR_IMMEDIATE_MONEY].ToString()) : commonUpgradeItems[constant].CostMoneyForImmediateUpgrade,
                                Level = upgradeItems.ContainsKey(UPGRADE_LEVEL) ? PlayFab.Json.JsonWrapper.DeserializeObject<List<int>>(upgradeItems[UPGRADE_LEVEL].ToString()) : commonUpgradeItems[constant].Level
                            };
                            // The category name picks the target dictionary; a name other than the
                            // four passed by UpdateUpgradeSystem builds a table that is stored
                            // nowhere.
                            if (constant == "abilities")
                            {
                                AbilityUpgradeItems.Add(key, upgradeItemsInfo);
                            }

                            if (constant == "towers")
                            {
                                TowerUpgradeItems.Add(key, upgradeItemsInfo);
                            }
                            if (constant == "reinforcements")
                            {
                                ReinforcementUpgradeItems.Add(key, upgradeItemsInfo);
                            }
                            if (constant == "guns")
                            {
                                GunUpgradeItems.Add(key, upgradeItemsInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The common block must contain all four fields, since each is read with the indexer. It
        /// is stored twice: in commonUpgradeItems under the category name, and in the category
        /// dictionary under "common".
        /// </summary>
        private static void SetUpgradeItemsCommonByPlayFab(string constant, PlayFab.Json.JsonObject upgradableItemOptions)
        {
            if (upgradableItemOptions.ContainsKey(constant))
            {
                var entities = upgradableItemOptions[constant] as PlayFab.Json.JsonObject;
                if (entities == null)
                {
                    return;
                }

                if (entities.ContainsKey(UPGRADE_COMMON))
                {
                    var common = entities[UPGRADE_COMMON] as PlayFab.Json.JsonObject;

                    if (common != null)
                    {
                        var commonItems = PlayFab.Json.JsonWrapper.DeserializeObject<Dictionary<string, object>>(common.ToString());
                        var upgradeItemsInfo = new UpgradeItemsInfo
                        {
                            Durations = PlayFab.Json.JsonWrapper.DeserializeObject<List<int>>(commonItems[UPGRADE_DURATIONS].ToString()),
                            CostScrap = PlayFab.Json.JsonWrapper.DeserializeObject<List<int>>(commonItems[UPGRADE_COSTS_SCRAP].ToString()),
                            CostMoneyForImmediateUpgrade = PlayFab.Json.JsonWrapper.DeserializeObject<List<int>>(commonItems[UPGRADE_COSTS_FOR_IMMEDIATE_MONEY].ToString()),
                            Level = PlayFab.Json.JsonWrapper.DeserializeObject<List<int>>(commonItems[UPGRADE_LEVEL].ToString())
                        };
                        //Common ability
                        if (AbilityUpgradeItems == null)
                        {
                            // All four category dictionaries and commonUpgradeItems are created
                            // here, whichever category is being processed. One valid common block
                            // anywhere is therefore enough for the later Add calls in every
                            // category.
                            AbilityUpgradeItems = new Dictionary<string, UpgradeItemsInfo>();
                        }
                        if (commonUpgradeItems == null)
                        {
                            commonUpgradeItems = new Dictionary<string, UpgradeItemsInfo>();
                        }
                        // Add throws if this category was already stored; the Clear at the start
                        // of UpdateUpgradeSystem prevents that on repeated loads.
                        commonUpgradeItems.Add(constant, upgradeItemsInfo);
                        if (constant == "abilities")
                        {
                            AbilityUpgradeItems.Add(UPGRADE_COMMON, upgradeItemsInfo);
                        }
                        //Common tower
                        if (TowerUpgradeItems == null)
                        {
                            TowerUpgradeItems = new Dictionary<string, UpgradeItemsInfo>();
                        }
                        if (constant == "towers")
                        {
                            TowerUpgradeItems.Add(UPGRADE_COMMON, upgradeItemsInfo);
                        }
                        //Common reinforcement
                        if (ReinforcementUpgradeItems == null)
                        {
                            ReinforcementUpgradeItems = new Dictionary<string, UpgradeItemsInfo>();
                        }
                        if (constant == "reinforcements")
                        {
                            ReinforcementUpgradeItems.Add(UPGRADE_COMMON, upgradeItemsInfo);
                        }
                        //Common gun
                        if (GunUpgradeItems == null)
                        {
                            GunUpgradeItems = new Dictionary<string, UpgradeItemsInfo>();
                        }
                        if (constant == "guns")
                        {
                            GunUpgradeItems.Add(UPGRADE_COMMON, upgradeItemsInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties contents but keeps the dictionary objects, so outside references to the public
        /// dictionaries see empty tables until the reload refills them.
        /// </summary>
        private static void Clear()
        {
            if (commonUpgradeItems != null)
            {
                commonUpgradeItems.Clear();
            }
            if (AbilityUpgradeItems != null)
            {
                AbilityUpgradeItems.Clear();
            }

            if (TowerUpgradeItems != null)
            {
                TowerUpgradeItems.Clear();
            }

            if (ReinforcementUpgradeItems != null)
            {
                ReinforcementUpgradeItems.Clear();
            }

            if (GunUpgradeItems != null)
            {
                GunUpgradeItems.Clear();
            }
        }
    }
}
