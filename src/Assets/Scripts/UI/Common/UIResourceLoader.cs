/*
 * Static helpers that fetch battle icons by id from the "BattleUI" sprite collection held by
 * UISpriteManager.Instance. They differ only in how the sprite name is built: tower icons use the
 * enum member name, perk icons use the last hyphen-separated segment of the id, and all other ids
 * are used unchanged. Results are null when the collection or the sprite is missing.
 */
using Assets.Scripts.UI.Patterns;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public static class UIResourceLoader
    {
        #region BattleSprites
        private const string BattleSpriteCollectionName = "BattleUI";

        public static Sprite LoadAffectorIcon(string affectorId)
        {
            return LoadSprite(BattleSpriteCollectionName, affectorId);
        }

        public static Sprite LoadEmoticoneIcon(string emoticoneId)
        {
            return LoadSprite(BattleSpriteCollectionName, emoticoneId);
        }

        public static Sprite LoadTowerIcon(Tower.Type towerType)
        {
            return LoadSprite(BattleSpriteCollectionName, towerType.ToString());
        }
        
        public static Sprite LoadReinforcmentIcon(string reinforcmentId)
        {
            return LoadSprite(BattleSpriteCollectionName, reinforcmentId);
        }
        
        public static Sprite LoadWeaponPerkIcon(string perkId)
        {
            // Split on '-' then Last turns "a-b-c" into "c"; an id without a hyphen is used whole.
            return LoadSprite(BattleSpriteCollectionName, perkId.Split('-').Last());
        }
        
        public static Sprite LoadWeaponIcon(string weaponId)
        {
            return LoadSprite(BattleSpriteCollectionName, weaponId);
        }
        
        public static Sprite LoadAbilityIcon(string abilityId)
        {
            return LoadSprite(BattleSpriteCollectionName, abilityId);
        }
        
        private static Sprite LoadSprite(string collectionName, string fileName)
        {
            // Works only after the manager has registered and initialized its collections; an
            // unknown collection name logs an error.
            return UISpriteManager.Instance.GetSprite(collectionName, fileName);
        }
        #endregion
    }
}
