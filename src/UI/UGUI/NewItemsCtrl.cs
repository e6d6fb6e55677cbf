/*
 * Tracks item ids the player has not looked at yet in three static lists (items, guns, unlocked
 * items) and lights badge icons for them. Add and Clear methods change a list, save all three to
 * PlayerPrefs as JSON and refresh icons through the last awakened instance. OnEnable reloads the
 * lists from PlayerPrefs and redraws. The lists are static, so they are shared by every instance
 * and can change while no controller exists.
 */
using SolleTia.BackEnd;
using PlayFab.Json;
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    public class NewItemsCtrl : MonoBehaviour
    {
        /// <summary>
        /// Each full key is prefix plus the PlayFab player id, so different player ids on one
        /// device keep separate lists.
        /// </summary>
        protected const string PREFS_CODE_NEW_ITEMS = "newItems-";
        protected const string PREFS_CODE_NEW_GUNS = "newGuns-";
        protected const string PREFS_CODE_NEW_UNLOCKED_ITEMS = "newUnlockedItems-";

        /// <summary>
        /// Set in Awake; static methods refresh icons only when it is not null.
        /// </summary>
        protected static NewItemsCtrl This;

        public GameObject ico_abilities;
        public GameObject ico_common;
        public GameObject ico_guns;
        public GameObject ico_guns_inventory;

        /// <summary>
        /// Load replaces these lists with newly deserialized ones when their keys exist.
        /// </summary>
        protected static List<string> _newItems = new List<string>();
        protected static List<string> _newGuns = new List<string>();
        protected static List<string> _newUnlockedItems = new List<string>();

        public static bool ContainsItem(string item)
        {
            return _newItems.Contains(item);
        }

        public static bool ContainsGun(string item)
        {
            return _newGuns.Contains(item);
        }
        public static bool ContainsUnlockedItem(string itemId)
        {
            return _newUnlockedItems.Contains(itemId);
        }

        /// <summary>
        /// Returns the live list, so changes by the caller alter state without being saved.
        /// </summary>
        public static List<string> GetNewItems()
        {
            return _newItems;
        }

        /// <summary>
        /// Saves and refreshes even when the id was already present and nothing was added.
        /// </summary>
        public static void AddNewItem(string item, bool isWeapon = false)
        {
            if (string.IsNullOrEmpty(item)) return;

            if (isWeapon)
                AddNewGunImpl(item);
            else
                AddNewItemImpl(item);

            Save();

            if (This != null)
                This.RefreshIcons();
        }

        /// <summary>
        /// Unlike AddNewItem, returns without saving when the id is empty or already listed.
        /// </summary>
        public static void AddNewUnlockedItem(string unlockedItemId)
        {
            if (!string.IsNullOrEmpty(unlockedItemId) && !ContainsUnlockedItem(unlockedItemId))
            {
                _newUnlockedItems.Add(unlockedItemId);
            }
            else
            {
                return;
            }

            Save();

            if (This != null)
                This.RefreshIcons();
        }
        
        protected static void AddNewItemImpl(string item)
        {
            if (_newItems.Contains(item))
                return;

            _newItems.Add(item);
        }

        protected static void AddNewGunImpl(string item)
        {
            if (_newGuns.Contains(item))
                return;

            _newGuns.Add(item);
        }

        public static void ClearNewItems()
        {
            _newItems.Clear();
            Save();

            if (This != null)
                This.RefreshIcons();
        }

        public static void ClearNewGuns()
        {
            _newGuns.Clear();
            Save();

            if (This != null)
                This.RefreshIcons();
        }

        public static void ClearNewUnlockedItems()
        {
            _newUnlockedItems.Clear();

            Save();

            if (This != null)
                This.RefreshIcons();
        }

        /// <summary>
        /// Writes all three lists every time, whichever one changed.
        /// </summary>
        protected static void Save()
        {
            var itemsSerialized = JsonWrapper.SerializeObject(_newItems);
            var gunsSerialized = JsonWrapper.SerializeObject(_newGuns);

            PlayerPrefs.SetString(PREFS_CODE_NEW_ITEMS + PlayFabCtrl.PlayFabId, itemsSerialized);
            PlayerPrefs.SetString(PREFS_CODE_NEW_GUNS + PlayFabCtrl.PlayFabId, gunsSerialized);

            var unlockedItemsSerialized = JsonWrapper.SerializeObject(_newUnlockedItems);
            var playerPrefsKeyCode = PREFS_CODE_NEW_UNLOCKED_ITEMS + PlayFabCtrl.PlayFabId;
            PlayerPrefs.SetString(playerPrefsKeyCode, unlockedItemsSerialized);
        }

        /// <summary>
        /// Each list is cleared first so that a missing key leaves it empty instead of keeping
        /// another player's ids.
        /// </summary>
        protected static void Load()
        {
            _newItems.Clear();
            _newGuns.Clear();
            _newUnlockedItems.Clear();

            if (PlayerPrefs.HasKey(PREFS_CODE_NEW_ITEMS + PlayFabCtrl.PlayFabId))
            {
                var serialized = PlayerPrefs.GetString(PREFS_CODE_NEW_ITEMS + PlayFabCtrl.PlayFabId);
                _newItems = PlayFab.Json.JsonWrapper.DeserializeObject<List<string>>(serialized);
            }

            if (PlayerPrefs.HasKey(PREFS_CODE_NEW_GUNS + PlayFabCtrl.PlayFabId))
            {
                var serialized = PlayerPrefs.GetString(PREFS_CODE_NEW_GUNS + PlayFabCtrl.PlayFabId);
                _newGuns = PlayFab.Json.JsonWrapper.DeserializeObject<List<string>>(serialized);
            }

            if (PlayerPrefs.HasKey(PREFS_CODE_NEW_UNLOCKED_ITEMS + PlayFabCtrl.PlayFabId))
            {
                var serialized = PlayerPrefs.GetString(PREFS_CODE_NEW_UNLOCKED_ITEMS + PlayFabCtrl.PlayFabId);
                _newUnlockedItems = PlayFab.Json.JsonWrapper.DeserializeObject<List<string>>(serialized);
            }
        }
        
        private void Awake()
        {
            This = this;
        }

        /// <summary>
        /// Reloads each time the object is enabled, picking up the current player id.
        /// </summary>
        private void OnEnable()
        {
            Load();
            RefreshIcons();
        }

        /// <summary>
        /// Ability and common badges are reset, then switched on by any matching id in the new or
        /// unlocked lists; gun badges are optional and show while any new gun exists.
        /// </summary>
        private void RefreshIcons() 
        {
            ico_abilities.SetActive(false);
            ico_common.SetActive(false);

            RefreshItemsList(_newItems);
            RefreshItemsList(_newUnlockedItems);

            if (ico_guns)
                ico_guns.SetActive(_newGuns.Count > 0);
            
            if (ico_guns_inventory)
                ico_guns_inventory.SetActive(_newGuns.Count > 0);
        }

        /// <summary>
        /// Ability ids light the ability badge, reinforcement ids the common badge, and other ids
        /// the common badge only when they equal the name of a Tower.Type member; anything else
        /// lights nothing.
        /// </summary>
        private void RefreshItemsList(List<string> itemList)
        {
            foreach (var item in itemList)
            {
                if (GameButtonPrefabs.IsAbilityId(item))
                {
                    ico_abilities.SetActive(true);
                }
                else if (GameButtonPrefabs.IsReinforcementId(item))
                {
                    ico_common.SetActive(true);
                }
                else
                {
                    foreach (Tower.Type type in System.Enum.GetValues(typeof(Tower.Type)))
                    {
                        if (type.ToString() == item)
                        {
                            ico_common.SetActive(true);
                            break;
                        }
                    }
                }
            }
        }
    }
}
