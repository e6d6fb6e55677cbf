/*
 * Models chip-based stat upgrades. CharacteristicsValue tracks one stat's level and an optional
 * pending upgrade that completes at a server time. CharacterUpgradeCharacteristics groups five
 * fixed stats for a character and weighs the chips committed to them against the character's chip
 * inventory. ChipsUpgradeSystem holds static per-level tables read from title data.
 * UpdateChipsSystem must run, with title data loaded, before chip counts, discounts or level
 * lookups are used, because the cost list and discount array start null. Levels index those
 * tables, and -1 means no level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Helpers;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using PlayFab.Json;
using UnityEngine;
using UI.UGUI;
using Core.ClientMigration.Math;

namespace SolleTia.CharacterUpgrades
{
    /// <summary>
    /// The level starts at -1 until UpdateCharacteristics sets it, and the default DateTime in
    /// TimeToActivate marks that no upgrade is pending.
    /// </summary>
    public class CharacteristicsValue
    {
        public bool IsUnderUpgrade;

        private int level = -1;

        public DateTime TimeToActivate = new DateTime();

        public bool IsUnderUpgradeAndUpgraded
        {
            // These three properties look only at TimeToActivate, not at the IsUnderUpgrade flag.
            get { return TimeToActivate != new DateTime() && TimeToActivate < PlayFabCtrl.ServerTime; }
        }

        public bool IsUnderUpgradeButNotUpgradedYet
        {
            get { return TimeToActivate != new DateTime() && TimeToActivate >= PlayFabCtrl.ServerTime; }
        }

        public bool IsNotUnderUpgrade
        {
            get { return TimeToActivate == new DateTime(); }
        }

        public bool IsMaxLevelItem
        {
            // Thirteen is a fixed cap here, separate from the length of the title-data cost table.
            get { return GetCurrentLevel() >= 13; }
        }

        public int GetCurrentLevel()
        {
            if (!IsUnderUpgrade)
                return level;
            // A pending upgrade counts as done once its activation time has passed. For example,
            // stored level 2 with an elapsed timer reports 3, while the stored level stays 2 until
            // the next update.
            return TimeToActivate < PlayFabCtrl.ServerTime ? (level + 1) : level;
        }

        public void UpdateCharacteristics(int newLevel, DateTime newTime, bool isUnderUpgrade)
        {
            level = newLevel;
            TimeToActivate = newTime;
            IsUnderUpgrade = isUnderUpgrade;
        }
    }

    public class CharacterUpgradeCharacteristics
    {
        /// <summary>
        /// Only these five ids are accepted, and UpdateCharacteristicById ignores any other id.
        /// </summary>
        public Dictionary<string, CharacteristicsValue> characteristics = new Dictionary<string, CharacteristicsValue>()
        {
            {"Damage", new CharacteristicsValue()},
            {"Speed", new CharacteristicsValue()},
            {"Life", new CharacteristicsValue()},
            {"Ultimate", new CharacteristicsValue()},
            {"Rage", new CharacteristicsValue()}
        };

        public CharacterUpgradeCharacteristics(string characterName)
        {
            CharacterName = characterName;
        }

        public string CharacterName { get; private set; }

        public bool IsPremiumCharacter
        {
            // A null name is passed on as an empty string.
            get { return PlayFabCharacterCtrl.IsPremiumCharacter(CharacterName ?? string.Empty); }
        }

        public void UpdateCharacteristicById(string id, int newLevel, DateTime timeToActivate, bool isUnderUpgrade)
        {
            if (characteristics.ContainsKey(id))
                characteristics[id].UpdateCharacteristics(newLevel, timeToActivate, isUnderUpgrade);
        }

        public int GetSettedChipsCount()
        {
            int count = 0;
            foreach (CharacteristicsValue characteristicsValue in characteristics.Values)
            {
                // An upgrade that is still running is counted at its target level, so its chips
                // stay committed; an elapsed one already reports level+1 through GetCurrentLevel.
                // For example, at level 1 with the timer not done, the costs of levels 0 to 2 are
                // summed.
                count +=
                    GetChipsOnCharacteristicsLevel(characteristicsValue.IsUnderUpgrade &&
                                                   characteristicsValue.TimeToActivate >
                                                   PlayFabCtrl.ServerTime
                        ? characteristicsValue.GetCurrentLevel() + 1
                        : characteristicsValue.GetCurrentLevel());
            }

            return count;
        }

        private int GetChipsOnCharacteristicsLevel(int level)
        {
            // Sums the costs of levels 0 through level, so costs [1,2,3] at level 1 give 3; level
            // -1 gives 0.
            if (level == -1 || level >= ChipsUpgradeSystem.ChipsCharacteristicsCosts.Count)
                return 0;

            int count = 0;
            for (var i = 0; i <= level; ++i)
                count += ChipsUpgradeSystem.ChipsCharacteristicsCosts[i];

            return count;
        }

        public int GetTotalChipsCount()
        {
            // The total is the owned chips (the inventory item's remaining uses, with a missing
            // value treated as 0) plus the premium bonus, capped at MaxChipsForUpgrade. For
            // example, 30 uses plus a bonus of 5 with a cap of 32 gives 32.
            var additionChips = IsPremiumCharacter ? ChipsUpgradeSystem.PremiumCharacterAdditionalChips : 0;
            ItemInstance itemInstance = PlayFabInventoryCtrl.GetItemById(GetCharacterUpgradeName());

            if (itemInstance != null)
            {
                var result = (itemInstance.RemainingUses ?? 0) + additionChips;
                return result < ChipsUpgradeSystem.MaxChipsForUpgrade ? result : ChipsUpgradeSystem.MaxChipsForUpgrade;
            }

            return additionChips < ChipsUpgradeSystem.MaxChipsForUpgrade ? additionChips : ChipsUpgradeSystem.MaxChipsForUpgrade;
        }

        public int GetFreeChipsCount()
        {
            return GetTotalChipsCount() - GetSettedChipsCount();
        }

        private string GetCharacterUpgradeName()
        {
            // The inventory item id is "Chip-" followed by the character name.
            return string.Format("Chip-{0}", CharacterName);
        }
    }

    /// <summary>
    /// One discount band from title data: chip counts from minLevel to maxLevel inclusive get
    /// percent off.
    /// </summary>
    [Serializable]
    public class ChipsDiscount
    {
        public int minLevel;
        public int maxLevel;
        public int percent;
    }

    public class ChipsUpgradeSystem
    {
        private const string CHIPS_MAX = "chipsCharacterMaxCount";
        private const string CHIPS_PREMIUM_ADDITIONAL = "premiumCharacterAdditionalChips";

        private const string CHIPS_LEVELS_EXPERIENCE = "ChipsLevelEx";

        private const string COMMON_UPGRADES_NAME = "common";
        private const string COST_CHIPS_ATTRIBUTE = "costsChips";
        private const string DURATIONS_ATTRIBUTE = "durations";
        private const string COSTS_MONEYS_ATTRIBUTE = "costsMoney";
        private const string COSTS_IMMEDIATE_MONEYS_ATTRIBUTE = "costsImmediateMoney";
        private const string UPGRADES_KEY = "upgrades";
        private const string CHIPS_COST_KEY = "chipCost";
        private const string CHIPS_DISCOUNTS_KEY = "chipsDiscounts";

        public static int MaxChipsForUpgrade { get; private set; }

        public static int ChipCost { get; private set; }

        public static List<int> ChipsCharacteristicsCosts { get; private set; }
        public static List<int> ChipsCharacteristicsDurations { get; private set; }
        public static List<int> ChipsCharacteristicsImmediatelySpeedUpCosts { get; private set; }

        public static List<int> ChipsLevelsExperiences
        {
            get { return chipsLevelsExperiences; }
        }

        public static int MaxUpgradeLevel { get; private set; }

        public static int PremiumCharacterAdditionalChips { get; private set; }

        public static ChipsDiscount[] ChipsDiscounts { get; private set; }

        /// <summary>
        /// Until UpdateChipsSystem loads real values, this one-entry list makes GetChipLevelCost
        /// return 999999 for any level.
        /// </summary>
        private static List<int> chipsLevelsExperiences = new List<int>() {999999};

        public static void UpdateChipsSystem()
        {
            // Returns early, leaving every table as it was, when title data or its "chipsInfo"
            // entry is missing; the keys read below are required, and a dictionary lookup of a
            // missing one throws.
            if (PlayFabTitleDataCtrl.TitleData == null || !PlayFabTitleDataCtrl.TitleData.ContainsKey("chipsInfo"))
                return;

            var chipInfo = PlayFabTitleDataCtrl.TitleData["chipsInfo"];
            var chipOptions = JsonWrapper.DeserializeObject<Dictionary<string, object>>(chipInfo);

            MaxChipsForUpgrade = int.Parse(chipOptions[CHIPS_MAX].ToString());
            ChipCost = int.Parse(chipOptions[CHIPS_COST_KEY].ToString());
            // The discount bands are a JSON array stored as a value inside chipsInfo, so they are
            // parsed a second time.
            ChipsDiscounts = PlayFabSimpleJson.DeserializeObject<ChipsDiscount[]>(chipOptions[CHIPS_DISCOUNTS_KEY].ToString());

            var upgradableItemOptions = JsonWrapper.DeserializeObject<JsonObject>(PlayFabTitleDataCtrl.TitleData["upgradableItems"]);
            var upgradesOptions = JsonWrapper.DeserializeObject<JsonObject>(upgradableItemOptions[UPGRADES_KEY].ToString());
            // Fills the cost, duration and speed-up tables from upgradableItems.upgrades.common;
            // it must come before the loop below, which reads ChipsCharacteristicsCosts.
            ReadChipsCharacteristics(upgradesOptions);

            PremiumCharacterAdditionalChips = int.Parse(chipOptions[CHIPS_PREMIUM_ADDITIONAL].ToString());
            chipsLevelsExperiences = JsonWrapper.DeserializeObject<List<int>>(PlayFabTitleDataCtrl.TitleData[CHIPS_LEVELS_EXPERIENCE]);

			// Counts the per-level chip costs, e.g. costs [1,2,3] give 3.
			MaxUpgradeLevel = 0;
			for (int i = 0; i < ChipsCharacteristicsCosts.Count; i++)
				MaxUpgradeLevel++;
        }

        private static void ReadChipsCharacteristics(JsonObject upgradableItemOptions)
        {
            // When the "common" entry is absent or isn't an object, the three tables keep their
            // previous values, which are null on the first load.
            if (upgradableItemOptions.ContainsKey(COMMON_UPGRADES_NAME))
            {
                JsonObject commonOptions = upgradableItemOptions[COMMON_UPGRADES_NAME] as JsonObject;
                if (commonOptions != null)
                {
                    var commonAttributes = JsonWrapper.DeserializeObject<Dictionary<string, object>>(commonOptions.ToString());
                    ChipsCharacteristicsCosts = JsonWrapper.DeserializeObject<List<int>>(commonAttributes[COST_CHIPS_ATTRIBUTE].ToString());
                    ChipsCharacteristicsDurations = JsonWrapper.DeserializeObject<List<int>>(commonAttributes[DURATIONS_ATTRIBUTE].ToString());
                    ChipsCharacteristicsImmediatelySpeedUpCosts = JsonWrapper.DeserializeObject<List<int>>(commonAttributes[COSTS_IMMEDIATE_MONEYS_ATTRIBUTE].ToString());
                }
            }
        }

        public static int GetChipLevelCost(int chipLevel)
        {
            // Levels outside the table are clamped to its ends, so with [100,200] level 5 returns
            // 200 and level -1 returns 100.
            chipLevel = Mathf.Clamp(chipLevel, 0, chipsLevelsExperiences.Count - 1);
            return chipsLevelsExperiences[chipLevel];
        }

        public static float GetBuyingChipsDiscount(int count)
        {
            float result = 0;
            // The first band whose inclusive range contains count wins. For example, a 10–49 band
            // at 15 percent turns count 20 into 0.15; with no match the result is 0.
            foreach (ChipsDiscount chipsDiscount in ChipsDiscounts)
            {
                if (count >= chipsDiscount.minLevel && count <= chipsDiscount.maxLevel)
                {
                    result = chipsDiscount.percent/100f;
                    break;
                }
            }

            return result;
        }
    }
}
