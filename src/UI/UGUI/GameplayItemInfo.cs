/*
 * Serializable description of a gameplay item: level requirement, unlock price and duration,
 * display types and raw custom data, plus helpers that build localization keys and text. The title
 * key falls back step by step. Guns use a weapon glossary key, characters get already-localized
 * text, and other items try the "_title" key, then "_label", then the bare infoId. A lookup is
 * treated as missing when the returned text still contains the affix. Static helpers derive
 * character keys by lowercasing the ID and replacing hyphens with underscores.
 */
using System;
using Assets.Scripts.UI.ResultScreen;
using UnityEngine;

namespace UI.UGUI
{
    [Serializable]
    public class GameplayItemInfo
    {
        public string itemId;
        public int requiredLevel;
        public int unlockPrice;
        public int unlockDuration;
        public string infoId;
        public GameplayItemBackgroundType backType;
        public GameplayItemType itemType;
        public bool isUnlockable;
        public string CustomData;

        /// <summary>
        /// Key for the category label on the finish board; character and any other types get an
        /// empty string.
        /// </summary>
        public string GetItemCategoryName()
        {
            switch (itemType)
            {
                case GameplayItemType.AbilityType:
                    return "finish_board_ability";
                case GameplayItemType.ReinforcementType:
                    return "finish_board_reinforcement";
                case GameplayItemType.TowerType:
                    return "finish_board_tower";
                case GameplayItemType.MapType:
                    return "finish_board_map";
                case GameplayItemType.GunType:
                    return "finish_board_weapon";
                default:
                    return string.Empty;
            }
        }

        public string GetItemTitle()
        {
            return Localization.Get(GetItemTitleKey(), true);
        }
        
        public string GetItemTitleKey()
        {
            if (itemType == GameplayItemType.GunType)
            {
                // Example: itemId "Rifle" gives "glossary_weapon_rifle_label".
                return WEAPON_PREFIX + itemId.ToLower() + LABEL_AFFIX;
            }
            
            if (itemType == GameplayItemType.CharacterType)
            {
                // Returns translated text rather than a key, and GetItemTitle then passes that
                // text to Localization.Get again.
                return Localization.Get("finish_board_hero", true);
            }
            
            var title = Localization.Get(infoId + TITLE_AFFIX, true);
            // A returned string that still contains "_title" counts as no translation, so the
            // "_label" key is tried next.
            if (title.Contains(TITLE_AFFIX))
            {
                var label = Localization.Get(infoId + LABEL_AFFIX, true);
                if (label.Contains(LABEL_AFFIX))
                {
                    // With neither key translated, the bare infoId is returned as the key.
                    return infoId;
                }

                return infoId + LABEL_AFFIX;
            }

            return infoId + TITLE_AFFIX;
        }

        public string GetItemDescription()
        {
            return Localization.Get(GetItemDescriptionKey(), true);
        }

        public string GetItemDescriptionKey()
        {
            if (itemType == GameplayItemType.CharacterType)
            {
                // Like the character title, this returns translated text in place of a key.
                return Localization.Get("finish_board_new_character_level_title", true);
            }
            return infoId + DESCRIPTION_AFFIX;
        }

        public static string GetUltimateDescriptionKey(string characterId)
        {
            // Example: "Hero-One" gives "hero_one_description_ultimate".
            return characterId.ToLower().Replace("-", "_") + ULTIMATE_AFFIX;
        }

        public static string GetPassiveDescriptionKey(string characterId)
        {
            return characterId.ToLower().Replace("-", "_") + PASSIVE_AFFIX;
        }

        public static string GetCharacterNameKey(string characterId)
        {
            return characterId.ToLower().Replace("-", "_");
        }

        public override string ToString()
        {
            return $"[{itemId}, {requiredLevel}, {unlockPrice}, {unlockDuration}, {infoId}, {backType:G}, {itemType:G}, {isUnlockable}]";
        }
        
        /// <summary>
        /// Static but not read-only, and visible to subclasses, so a change affects every key built
        /// afterwards.
        /// </summary>
        protected static string TITLE_AFFIX = "_title";
        protected static string LABEL_AFFIX = "_label";
        protected static string DESCRIPTION_AFFIX = "_description";
        protected static string WEAPON_PREFIX = "glossary_weapon_";
        protected static string ULTIMATE_AFFIX = "_description_ultimate";
        protected static string PASSIVE_AFFIX = "_description_traits";
    }

    /// <summary>
    /// Only GunType counts as a weapon.
    /// </summary>
    public static class _GameplayItemTypeExtensions
    {
        public static bool IsWeapon(this GameplayItemType itemType)
        {
            return itemType == GameplayItemType.GunType;
        }
    }
}
