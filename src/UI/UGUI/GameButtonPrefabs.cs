/*
 * Keeps the UI button prefabs assigned in the inspector and serves them through static members
 * that read whichever instance last ran Awake or OnEnable. Awake sorts most button arrays by
 * unlock level, caches abilities by id, and builds id lookups for upgradable and custom buttons,
 * so every static accessor needs that to have run. Most id-to-button methods scan their array and
 * return the first match or null, and each Is... method just tests that result for null.
 */
namespace UI.UGUI
{
    using System.Collections.Generic;
    using System.Linq;
    using JetBrains.Annotations;
    using UnityEngine;

    public class GameButtonPrefabs : MonoBehaviour
    {
        public GameObject characterLobbyHandlerPrefab;
        public GameObject[] abilities;
        public GameObject[] towers;
        public GameObject[] reinforcements;
        public GameObject[] weapons;
        public GameObject[] guns;
        public GameObject[] perks;
        public GameObject[] talents;
        public GameObject[] consumableItems;
        public GameObject[] maps;
        public GameObject[] characterSprites;
        public GameObject[] customButtons;
        public GameObject selection;
        public GameObject unlockItemOverlay;
        public GameObject buyEquipItemObject;
        public GameObject newUnlockedItemMark;
        public GameObject gunUpgrade;
        /// <summary>
        /// Filled once in Awake. Ability, tower and reinforcement prefabs are keyed by their
        /// UIHandler unique name, weapons by GunId.
        /// </summary>
        protected Dictionary<string, GameObject> upgradableButtonsDictionary = new Dictionary<string, GameObject>();
        /// <summary>
        /// Keyed by the prefab's UIHandler unique name, or by the object name when there is no
        /// UIHandler.
        /// </summary>
        protected Dictionary<string, GameObject> customButtonsDictionary;

        /// <summary>
        /// Assigned in both Awake and OnEnable, so the instance enabled last serves all static
        /// members. Before any instance wakes, every accessor dereferences null.
        /// </summary>
        private static GameButtonPrefabs This;

        /// <summary>
        /// Maps abilityId to prefab, only for ability prefabs that carry an AbilityUIHandler.
        /// </summary>
        readonly Dictionary<string, GameObject> cashedAbilities = new Dictionary<string, GameObject>();

        public static GameObject[] TowerButtons => This.towers;

        public static GameObject CharcaterLobbyHandlerPrefab => This.characterLobbyHandlerPrefab;
        public static GameObject GetCharacterSprite(string characterId)
        {
            // characterSprites must be non-empty; its first element is the fallback when no sprite
            // object is named exactly characterId.
            GameObject defaultCharacterSprite = This.characterSprites[0];
            GameObject fullPriceCharacterSprite = This.characterSprites.FirstOrDefault(sprite => sprite.name == characterId);

            return fullPriceCharacterSprite ?? defaultCharacterSprite;
        }


        [UsedImplicitly]
        private void Awake()
        {
            This = this;

            // Sorting happens before caching and dictionary filling, so the arrays served
            // statically are in ascending unlock level. guns, characterSprites and customButtons
            // keep inspector order. Every element in a sorted array needs a UIHandler.
            Sort(this.abilities);
            Sort(this.towers);
            Sort(this.reinforcements);
            Sort(this.weapons);
            Sort(this.perks);
            Sort(this.talents);
            Sort(this.consumableItems);
            Sort(this.maps);
            CacheAbilities();

            FillUpgradableItems();
            // Dictionary.Add throws on a duplicate name, which stops Awake there.
            customButtonsDictionary = new Dictionary<string, GameObject>(customButtons.Length);
            foreach (var item in customButtons)
            {
                var name = item.name;
                var uiHandler = item.GetComponent<UIHandler>();
                if (uiHandler != null)
                {
                    name = uiHandler.GetUniqueName();
                }
                customButtonsDictionary.Add(name, item);
            }
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // Re-enabling an instance points the static accessors back to it.
            This = this;
        }

        private void FillUpgradableItems()
        {
            FillFromArray(upgradableButtonsDictionary, abilities);
            FillFromArray(upgradableButtonsDictionary, towers);
            FillFromArray(upgradableButtonsDictionary, reinforcements);
            FillFromArray(upgradableButtonsDictionary, weapons, true);
        }

        /// <summary>
        /// Any key used twice, even across different arrays such as an ability and a tower with the
        /// same unique name, makes Add throw. Outside weapon mode, prefabs without a UIHandler are
        /// skipped.
        /// </summary>
        private void FillFromArray(Dictionary<string, GameObject> toDict, GameObject[] fromArray, bool weapon = false)
        {
            foreach (var item in fromArray)
            {
                var uiHandler = item.GetComponent<UIHandler>();

                if (weapon)
                {
                    var weaponHandler = uiHandler as WeaponUIHandler;
                    // Every weapon prefab must carry a WeaponUIHandler, because its GunId is read
                    // without a null check.
                    toDict.Add(weaponHandler.GunId, item);
                }
                else if (uiHandler != null)
                {
                    toDict.Add(uiHandler.GetUniqueName(), item);
                }
            }
        }

        /// <summary>
        /// In-place bubble sort, ascending by GetUnlockLevel. It swaps only on a strictly greater
        /// level, so equal levels keep their order. For example, levels [3,1,2] become [1,3,2] and
        /// then [1,2,3] in the first pass.
        /// </summary>
        private void Sort(GameObject[] array)
        {
            for (int i = 0; i < array.Length - 1; i++)
            {
                for (int j = 0; j < array.Length - i - 1; j++)
                {
                    int curElemLevel = array[j].GetComponent<UIHandler>().GetUnlockLevel();
                    int nextElemLevel = array[j + 1].GetComponent<UIHandler>().GetUnlockLevel();
                    if (curElemLevel > nextElemLevel)
                    {
                        var temp = array[j];
                        array[j] = array[j + 1];
                        array[j + 1] = temp;
                    }
                }
            }
        }

        private void CacheAbilities()
        {
            // Clearing first lets this run again without hitting duplicate keys; a duplicate
            // abilityId within one run still throws.
            cashedAbilities.Clear();
            foreach (var ability in abilities)
            {
                var abilityUiHandler = ability.GetComponent<AbilityUIHandler>();
                if (abilityUiHandler == null)
                    continue;
                cashedAbilities.Add(abilityUiHandler.abilityId, ability);
            }
        }

        public static GameObject[] ReinforcementButtons => This.reinforcements;

        public static GameObject[] WeaponButtons => This.weapons;

        public static GameObject[] GunSprites => This.guns;
        public static GameObject[] PerkButtons => This.perks;

        [System.Obsolete]
        public static GameObject[] TalentButtons => This.talents;

        public static GameObject[] ConsumableItemButtons => This.consumableItems;

        public static GameObject[] MapsButtons => This.maps;

        /// <summary>
        /// A new array is built on every read.
        /// </summary>
        public static GameObject[] CommonAbilities => GetCommonAbilities().ToArray();

        public static GameObject SelectionSprite => This.selection;
        public static GameObject UnlockItemOverlay => This.unlockItemOverlay;
        public static GameObject BuyEquipItemObject => This.buyEquipItemObject;
        public static GameObject NewUnlockedItemMark => This.newUnlockedItemMark;
        public static GameObject GunUpgrade => This.gunUpgrade;

        public static Tower.Type TowerButtonToType(GameObject btn)
        {
            // The button must carry a TowerUIHandler.
            var type = btn.GetComponent<TowerUIHandler>().towerType;

            return type;
        }

        public static GameObject TowerTypeToButton(Tower.Type type)
        {
            // Returns the first tower in unlock-level order whose type matches.
            foreach (var item in TowerButtons)
            {
                if (item.GetComponent<TowerUIHandler>().towerType == type)
                    return item;
            }

            return null;
        }


        public static bool IsTowerType(Tower.Type type)
        {
            return TowerTypeToButton(type) != null;
        }

        public static GameObject AbilityIdToButton(string id)
        {
            // Scans the sorted array rather than the cache, so here every ability prefab must
            // carry an AbilityUIHandler.
            foreach (var ability in This.abilities)
            {
                var uiHandler = ability.GetComponent<AbilityUIHandler>();
                if (uiHandler.abilityId == id)
                {
                    return ability;
                }
            }
            return null;
        }

        public static bool IsAbilityId(string id)
        {
            return AbilityIdToButton(id) != null;
        }

        public static string AbilityButtonToId(GameObject btn)
        {
            var uiHandler = btn.GetComponent<AbilityUIHandler>();
            return uiHandler.abilityId;
        }

        public static string ReinforcementButtonToId(GameObject btn)
        {
            var uiHandler = btn.GetComponent<ReinforcementUIHandler>();
            return uiHandler.id;
        }

        public static GameObject ReinforcementIdToButton(string id)
        {
            foreach (var item in ReinforcementButtons)
            {
                var uiHandler = item.GetComponent<ReinforcementUIHandler>();
                if (uiHandler.id == id)
                {
                    return item;
                }
            }
            return null;
        }

        public static bool IsReinforcementId(string id)
        {
            return ReinforcementIdToButton(id) != null;
        }

        /// <summary>
        /// Ids that UniqueItemsManager lists but that have no ability button are dropped. The
        /// result follows that list's order.
        /// </summary>
        public static List<GameObject> UniqueAbilitiesForCharacter(string character)
        {
            var localCharacter = new List<GameObject>();
            var uniqueAbilitiesForCharacter = UniqueItemsManager.UniqueAbilities(character);
            foreach (var abilityId in uniqueAbilitiesForCharacter)
            {
                var item = AbilityIdToButton(abilityId);
                if (item != null)
                {
                    localCharacter.Add(item);
                }
            }


            return localCharacter;
        }

        static List<GameObject> GetCommonAbilities()
        {
            var localCommon = new List<GameObject>();
            // Keeps the cached abilities whose id UniqueItemsManager does not mark as unique.
            foreach (var ability in This.cashedAbilities.Keys)
            {
                var isUnique = UniqueItemsManager.IsUniqueItem(ability);
                if (isUnique)
                {
                    continue;
                }

                localCommon.Add(This.cashedAbilities[ability]);
            }
            return localCommon;
        }

        public static string MapButtonToId(GameObject btn)
        {
            return btn.GetComponent<MapUIHandler>().mapId;
        }

        public static GameObject MapIdToButton(string id)
        {
            foreach (var item in MapsButtons)
            {
                var uiHandler = item.GetComponent<MapUIHandler>();
                if (uiHandler.mapId == id)
                {
                    return item;
                }
            }
            return null;
        }

        public static bool IsMapId(string id)
        {
            return MapIdToButton(id) != null;
        }

        public static string WeaponButtonToId(GameObject btn)
        {
            return btn.GetComponent<WeaponUIHandler>().GunId;
        }

        public static GameObject WeaponIdToButton(string id)
        {
            // Every weapon button must carry a WeaponUIHandler, and the first GunId match wins.
            foreach (var item in WeaponButtons)
            {
                var uiHandler = item.GetComponent<WeaponUIHandler>();
                if (uiHandler.GunId == id)
                {
                    return item;
                }
            }
            return null;
        }

        public static string GunSpriteToId(GameObject obj)
        {
            return obj.GetComponent<SpriteIdUIHandler>().id;
        }

        public static GameObject WeaponIdToGunSprite(string id)
        {
            foreach (var item in GunSprites)
            {
                var uiHandler = item.GetComponent<SpriteIdUIHandler>();
                if (uiHandler.id == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks the guns sprite list, not the weapon buttons, so an id counts as a weapon when a
        /// SpriteIdUIHandler in guns carries it.
        /// </summary>
        public static bool IsWeaponId(string id)
        {
            return WeaponIdToGunSprite(id) != null;
        }

        public static string PerkButtonToId(GameObject btn)
        {
            // Logs an error on every call and returns only the first id, although PerkIdToButton
            // matches a button on any id in its list.
            Debug.LogError("RETURN ONLY FIRST ID");
            return btn.GetComponent<PerkUIHandler>().ids[0];
        }

        public static GameObject PerkIdToButton(string id)
        {
            foreach (var item in PerkButtons)
            {
                var ids = item.GetComponent<PerkUIHandler>().ids;
                // Perk prefabs with a null id list are skipped, not treated as a match.
                if (ids == null)
                    continue;

                foreach (var idFromUi in ids)
                {
                    if (idFromUi == id)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        public static bool IsPerkId(string id)
        {
            return PerkIdToButton(id) != null;
        }

        [System.Obsolete]
        public static string TalentButtonToId(GameObject btn)
        {
            return btn.GetComponent<TalentUIHandler>().talentId;
        }

        [System.Obsolete]
        public static GameObject TalentIDToButton(string id)
        {
            foreach (var item in TalentButtons)
            {
                var uiHandler = item.GetComponent<TalentUIHandler>();
                if (uiHandler.talentId == id)
                {
                    return item;
                }
            }
            return null;
        }

        [System.Obsolete]
        public static bool IsTalentID(string id)
        {
            return TalentIDToButton(id) != null;
        }

        public static string ConsumableItemButtonToId(GameObject btn)
        {
            // Consumables are identified by their handler's unique name, not by a separate id
            // field.
            return btn.GetComponent<ConsumableItemUIHandler>().GetUniqueName();
        }

        public static GameObject ConsumableItemIDToButton(string id)
        {
            foreach (var item in ConsumableItemButtons)
            {
                var uiHandler = item.GetComponent<ConsumableItemUIHandler>();
                if (uiHandler.GetUniqueName() == id)
                {
                    return item;
                }
            }
            return null;
        }

        public static bool IsConsumableItemID(string id)
        {
            return ConsumableItemIDToButton(id) != null;
        }


        public static GameObject CustomIdToButton(string id)
        {
            // Unknown ids return null, not throw. Keys are UIHandler unique names or object names,
            // as built in Awake.
            if (This.customButtonsDictionary.ContainsKey(id))
            {
                return This.customButtonsDictionary[id];
            }
            return null;
        }

        public static GameObject UpgradableItemIdToButton(string id)
        {
            // Weapon ids here are GunIds, while the other upgradable kinds use unique names.
            if (This.upgradableButtonsDictionary.ContainsKey(id))
            {
                return This.upgradableButtonsDictionary[id];
            }
            return null;
        }
    }
}
