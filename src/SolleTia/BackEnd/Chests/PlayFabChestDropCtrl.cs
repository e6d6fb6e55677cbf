using UnityEngine;

namespace SolleTia.BackEnd.Chests
{
    using System.Collections.Generic;
    using PlayFab;
    using PlayFab.ClientModels;
    using PlayFab.Json;
    using System;

    /// <summary>
    /// Controller for chest drop.
    /// </summary>
    public class PlayFabChestDropCtrl : MonoBehaviour
    {
        #region Types

        /// <summary>
        /// Delegate called when a chest token is chosen (in an end state).
        /// </summary>
        /// <param name="result">True if an old token was chosen, a new one granted or no token was earned.</param>
        /// <param name="catalogItemId">The type of chest token chosen or null if no new one was odered. If a chest was already ordered, it may differ from the kind of the chest dropped.</param>
        public delegate void ChooseChestTokenCallBack(bool result, string catalogItemId);

        /// <summary>
        /// Delegate called when a chest is granted.
        /// </summary>
        /// <param name="result">True if a chest was granted.</param>
        /// <param name="catalogItemId">The type of chest granted.</param>
        /// <param name="grantedItems">The items granted.</param>
        public delegate void GrantChestCallBack(bool result, string catalogItemId, List<ItemInstance> grantedItems);

        /// <summary>
        /// A simple struct that stores the drop chance. All chances are a normalized value.
        /// </summary>
        public struct ChestDropInfo
        {
            /// <summary>
            /// Missing keys leave a field at 0; values are used as read, with no clamping to the 0
            /// to 1 range.
            /// </summary>
            public float BasicChance;
            public float WinChance;
            public float PremiumChance;
            public float BestPlayerChance;

            /// <summary>
            /// Only the best player chance decides this; the other chances may be above zero while
            /// this is false.
            /// </summary>
            public bool HasDropChance { get { return BestPlayerChance > 0; } }
        }

        #endregion

        #region Constants

        // These are the result statuts for the result of the Cloud Script function that grants a token.

        /// <summary>
        /// The chest token was given, chosen from the drop table.
        /// </summary>
        protected const string GRANT_CHEST_TOKEN_STATUS_OK = "OK";

        /// <summary>
        /// No chest token was granted because the player already has the maximum amount allowed.
        /// </summary>
        protected const string GRANT_CHEST_TOKEN_STATUS_MAX_TOKENS = "MAX_TOKENS";

        /// <summary>
        /// No chest token was given because the player does not have more chest, it will be accountable on the winning combat.
        /// </summary>
        protected const string GRANT_CHEST_TOKEN_STATUS_NOT_ACCOUNTABLE_COMBAT = "NOT_ACCOUNTABLE_COMBAT";

        // The keys to be use to get the drop chances.

        protected const string DROP_CHANCE_BASIC        = "basic";
        protected const string DROP_CHANCE_WIN          = "win";
        protected const string DROP_CHANCE_PREMIUM      = "premium";
        protected const string DROP_CHANCE_BEST_PLAYER  = "bestPlayer";

        #endregion

        #region Properties

        /// <summary>
        /// Boolean that indicated it shows a message about maximum chest of the same kind allowed. 
        /// </summary>
        public static bool showMessageAboutMaximumOfChests { get; set; }

        /// <summary>
        /// Boolean that indicates a call to the CS function to grant a chest is in progress.
        /// </summary>
        public static bool ChestsGrantingInProgress { get; private set; }

        /// <summary>
        /// User's chest drop chances info.
        /// </summary>
        public static ChestDropInfo DropInfo { get; private set; }

        #endregion

        #region PrivateFields

        public static System.Action RefreshChestDropInfo;

        #endregion

        #region Protected methods

        /// <summary>
        /// Method called that parses the chest drop chance from the read only data from PlayFab.
        /// </summary>
        /// <param name="dropInfoObj">The chest drop chance data in its raw format.</param>
        protected static void ParceChestDrop(JsonObject dropInfoObj)
        {
            // Starts from zeros so a null or partial object still replaces the previous chances.
            ChestDropInfo chestDropInfo = new ChestDropInfo();

            if (dropInfoObj != null)
            {
                if (dropInfoObj.ContainsKey(DROP_CHANCE_BASIC))
                {
                    // Convert.ToSingle throws on text that is not a number, so a malformed value
                    // stops the parse and leaves the old DropInfo.
                    chestDropInfo.BasicChance = Convert.ToSingle(dropInfoObj[DROP_CHANCE_BASIC]);
                }

                if (dropInfoObj.ContainsKey(DROP_CHANCE_WIN))
                {
                    chestDropInfo.WinChance = Convert.ToSingle(dropInfoObj[DROP_CHANCE_WIN]);
                }

                if (dropInfoObj.ContainsKey(DROP_CHANCE_PREMIUM))
                {
                    chestDropInfo.PremiumChance = Convert.ToSingle(dropInfoObj[DROP_CHANCE_PREMIUM]);
                }

                if (dropInfoObj.ContainsKey(DROP_CHANCE_BEST_PLAYER))
                {
                    chestDropInfo.BestPlayerChance = Convert.ToSingle(dropInfoObj[DROP_CHANCE_BEST_PLAYER]);
                }
            }

            DropInfo = chestDropInfo;
        }
        #endregion

        public void RefreshInfo()
        {
            OnChangeReadOnlyData();
        }

        #region MonoBehaviour events

        /// <summary>
        /// Method called by MonoBehaviour to initialize the controller.
        /// </summary>
        protected void Awake()
        {
            // Both the data update event and the static RefreshChestDropInfo re-read the chances;
            // each is removed in OnDestroy.
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnChangeReadOnlyData;
            RefreshChestDropInfo += OnChangeReadOnlyData;
        }

        /// <summary>
        /// Method called by MonoBehaviour when the controller is destroyed.
        /// </summary>
        protected void OnDestroy()
        {
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnChangeReadOnlyData;
            RefreshChestDropInfo -= OnChangeReadOnlyData;
        }

        #endregion

        #region PlayFab methods

        /// <summary>
        /// Method called when read only data changes.
        /// </summary>
        private void OnChangeReadOnlyData()
        {
            // Without loaded data the last chances are kept; data without a ChestDrop key resets
            // them to zero.
            if (PlayFabUserInfoCtrl.userReadOnlyData == null)
            {
                return;
            }

            if (!PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("ChestDrop"))
            {
                DropInfo = new ChestDropInfo();
                return;
            }

            JsonObject dropChances = JsonWrapper.DeserializeObject<JsonObject>(PlayFabUserInfoCtrl.userReadOnlyData["ChestDrop"].Value);
            ParceChestDrop(dropChances);
        }

        #endregion
    }
}
