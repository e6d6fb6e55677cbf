/*
 * Keeps a static list of item ids marked as new. It is persisted in PlayerPrefs under
 * "newPlayerItems-" plus the PlayFab id, so each player gets a separate key. OnNewItems adds ids
 * without duplicates, then runs the inventory-update and save steps. LoadItems replaces the list
 * from the stored JSON. IsNewItem and HasNewItem return false for every id, while
 * IsNeedShowNewItemsNotifications checks the list.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace UI.UGUI
{
    public class PanelsNotificationsHandler : MonoBehaviour
    {
        [SerializeField] private GameObject notificationIcon;

        [SerializeField] private List<PanelNotificationBlock> notificationsBlocks = new List<PanelNotificationBlock>();
        
        private static PanelsNotificationsHandler instance;

        /// <summary>
        /// Static, so the list is shared by all handler instances and outlives any one of them.
        /// </summary>
        private static List<string> newItems = new List<string>();
        private static List<string> itemsToRemove = new List<string>();

        /// <summary>
        /// The current PlayFab id is appended to this prefix to form the PlayerPrefs key.
        /// </summary>
        private const string PREFS_CODE_NEW_ITEMS = "newPlayerItems-";

        #region unity methods

        private void Awake()
        {
            
        }
        void OnUpdateInventory()
        {            
        }
        #endregion

        #region public methods
        public void UpdateAnimators() {
            
        }

        /// <summary>
        /// Returns false for every id, whatever the list holds.
        /// </summary>
        public static bool IsNewItem(string itemId)
        {
            return false;
        }

        public static bool HasNewItem(string itemId)
        {
            return false;
        }

        void OnNewItems(List<ItemInstance> items)
        {
            foreach (var item in items)
            {
                // The Contains check keeps ids unique; it is a linear search over the list.
                if (!newItems.Contains(item.ItemId))
                    newItems.Add(item.ItemId);
            }

            OnUpdateInventory();
            SaveItems();
        }

        static void SaveItems()
        {

        }

        void LoadItems()
        {
            // Cleared first, so a player with no stored key ends up with an empty list; otherwise
            // the deserialized list replaces it.
            newItems.Clear();
            string key = PREFS_CODE_NEW_ITEMS + PlayFabCtrl.PlayFabId;    
            if (PlayerPrefs.HasKey(key))
            {
                string itemsJson = PlayerPrefs.GetString(key);
                newItems = JsonWrapper.DeserializeObject<List<string>>(itemsJson);
            }
        }

        void OnDestroy()
        {
        }
         
        public static bool IsNeedShowNewItemsNotifications(string itemId)
        {
            // Membership test against the ids added through OnNewItems or loaded by LoadItems.
            return newItems.Contains(itemId);
        }

        public static void RemoveItem(string itemId)
        {
        }
        #endregion
    }
}
