/*
 * Keeps the client-side workshop state: player progress from the read-only user data key
 * "workshopInfo", settings from the title data key "workshopSettings", and inventory items that
 * pass WorkshopHelper.ValidateCatalogItem. Initialize runs each update handler once and subscribes
 * it to its source's change event, and a premium change re-reads the settings. The request methods
 * call cloud script functions and send their results to ParseCloudscriptResult. On "OK", it
 * reloads user info, then runs the caller's callback, raises the rewards event, records analytics
 * and updates the inventory. The slot counts combine the base, premium and level-unlocked slots
 * from Settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Metrica;
using Core.PlayFab.Structures;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;
using UI.UGUI.Workshop;

namespace SolleTia.BackEnd
{
    public static class PlayFabWorkshopCtrl
    {
        #region Properties
        /// <summary>
        /// Set only by the Settings setter.
        /// </summary>
        public static List<WorkshopSlotForLevel> SlotsForLevels { get; private set; }
        /// <summary>
        /// Also set only by the Settings setter. It counts premium slots whether or not the player
        /// has premium.
        /// </summary>
        public static int SlotsMaxCount { get; private set; }

        /// <summary>
        /// One used slot per entry in the progress array.
        /// </summary>
        public static int UsedSlots { get { return PlayerData.Progress.Length; } }
        /// <summary>
        /// Counts the unlocks of every level, whatever the player's level. For example, with 2 base
        /// slots, 1 premium slot, premium active and levels unlocking 1 and 2 slots, the total is
        /// 6.
        /// </summary>
        public static int AllAvailableSlots { get { return Settings.BaseSlots + (PlayFabPremiumCtrl.UserHasPremium() ? Settings.PremiumSlots : 0) + AllUnlockableSlots; } }
        /// <summary>
        /// Counts only levels at or below the player's level. With the same settings and only the
        /// level unlocking 1 slot reached, the total is 2+1+1=4.
        /// </summary>
        public static int AllAvailableByLevelSlots { get { return Settings.BaseSlots + (PlayFabPremiumCtrl.UserHasPremium() ? Settings.PremiumSlots : 0) + Settings.Levels.Sum(levelInfo => levelInfo.Level <= PlayerData.Level ? levelInfo.SlotsUnlocked : 0); } }
        public static int AllUnlockableSlots { get { return Settings.Levels.Sum(levelInfo => levelInfo.SlotsUnlocked); } }

        /// <summary>
        /// Never returns null: a missing value is replaced by an empty level-0 record, including
        /// after logout sets it to null.
        /// </summary>
        public static WorkshopPlayerData PlayerData { get { return playerData ?? (playerData = new WorkshopPlayerData {Level = 0, Experience = 0, Progress = new WorkshopPlayerData.InProductionItemInfo[0]}); } set
        {
            // The level-up metric needs both the old and the new data and a higher new level. It
            // reports value.Level + 1.
            if (value != null && playerData != null && playerData.Level < value.Level)
            {
                Metrica.ReportEventWorkshopLevelUp(value.Level + 1);
            }
            playerData = value;
            // Raised on every assignment, including null and unchanged data.
            if (OnWorkshopPlayerDataUpdated != null)
                OnWorkshopPlayerDataUpdated();
        } }

        /// <summary>
        /// Expects a non-null value, because the derived slot fields are recomputed from it
        /// immediately.
        /// </summary>
        public static WorkshopSettings Settings { get { return settings; } set { settings = value; SlotsForLevels = settings.GetSlotsByLevels(); SlotsMaxCount = settings.BaseSlots + settings.PremiumSlots + AllUnlockableSlots; } }
        #endregion

        #region Events
        public static Action<WorkshopRewards> OnNewRewardsGranted;
        public static Action                  OnWorkshopPlayerDataUpdated;
        public static Action                  OnWorkshopError;
        public static Action                  OnWorkshopDataChangedByPremium;
        #endregion

        #region Fields
        /// <summary>
        /// Backing field for PlayerData; it stays null until the first read or assignment.
        /// </summary>
        private static WorkshopPlayerData playerData;
        /// <summary>
        /// Progress as it was before user info is reloaded after a successful result; ProcessData
        /// matches produced items against it.
        /// </summary>
        private static WorkshopPlayerData lastSavedPlayerData;
        private static WorkshopSettings settings;
        /// <summary>
        /// The last deserialized "workshopInfo" JSON, used to skip identical updates.
        /// </summary>
        private static string playerDataString;
        /// <summary>
        /// Blocks overlapping RefreshWorkshopInfo requests.
        /// </summary>
        private static bool _refreshRequestInProgress;
        #endregion

        #region Variables
        /// <summary>
        /// Rebuilt from the inventory snapshot on every inventory update that is not skipped.
        /// </summary>
        public static readonly Dictionary<CatalogItem, WorkshopItemInfo> AvailableProducedItems = new Dictionary<CatalogItem, WorkshopItemInfo>();
        /// <summary>
        /// One-shot flag: the next OnUpdateInventory call does nothing except reset it to false.
        /// </summary>
        public static bool IgnoreInventoryUpdate = false;
        #endregion

        #region Initialize
        /// <summary>
        /// The logout handler is attached once, when the class is first used.
        /// </summary>
        static PlayFabWorkshopCtrl ()
        {
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        /// <summary>
        /// Clearing the cached string lets the next login deserialize its data even if the JSON
        /// matches the previous account's.
        /// </summary>
        static void OnLogOut()
        {
            PlayerData = null;
            playerDataString = string.Empty;
        }

        /// <summary>
        /// Loads the current read-only data, title data, inventory and premium state at once, then
        /// keeps them up to date through events.
        /// </summary>
        public static void Initialize()
        {
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            OnUpdateReadOnlyData();

            InitializeWithTitleDataCtrl();
            InitializeWithInventory();
            
            InitializeWithPremiumCtrl();
        }

        static void InitializeWithTitleDataCtrl()
        {
            OnTitleDataUpdated();
            PlayFabTitleDataCtrl.onTitleDataUpdated += OnTitleDataUpdated;
        }
        
        static void InitializeWithInventory()
        {
            OnUpdateInventory();
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
        }

        /// <summary>
        /// The immediate call also re-reads the settings and raises OnWorkshopDataChangedByPremium
        /// once at startup.
        /// </summary>
        static void InitializeWithPremiumCtrl()
        {
            OnPremiumChange();
            PlayFabPremiumCtrl.onChange += OnPremiumChange;
        }

        /// <summary>
        /// Premium status changes the slot counts computed by the getters, so the settings are
        /// re-read before listeners are told.
        /// </summary>
        static void OnPremiumChange()
        {
            OnTitleDataUpdated();
            if (OnWorkshopDataChangedByPremium != null)
                OnWorkshopDataChangedByPremium();
        }
        #endregion

        #region Configure

        #region From UserInfo
        static void OnUpdateReadOnlyData()
        {
            // Without the key, PlayerData keeps its current value.
            if(PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("workshopInfo"))
            {
                var playerDataStringNew = PlayFabUserInfoCtrl.userReadOnlyData["workshopInfo"].Value;
                
                // Identical JSON leaves PlayerData alone and raises no update event.
                if (playerDataString == playerDataStringNew)
                    return;

                playerDataString = playerDataStringNew;
                
                PlayerData = PlayFabSimpleJson.DeserializeObject<WorkshopPlayerData>(playerDataString);
            }
        }

        static void OnUpdateInventory ()
        {
            if (IgnoreInventoryUpdate)
            {
                IgnoreInventoryUpdate = false;
                return;
            }
            
            // Clearing first drops items that have left the inventory. Entries are keyed by
            // catalog item, so several stacks of one item leave a single entry.
            AvailableProducedItems.Clear();

            var inventory = PlayFabInventoryCtrl.InventorySnapshot;

            foreach (var inventoryItem in inventory)
            {
                var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem (inventoryItem.CatalogVersion, inventoryItem.ItemId);
                if (WorkshopHelper.ValidateCatalogItem(catalogItem))
                {
                   var info = WorkshopHelper.ParseWorkshopItemInfo(catalogItem);
                   AvailableProducedItems[catalogItem] = info;
                }
            }
        }
        
        #endregion
        
        #region From TitleData
        static void OnTitleDataUpdated ()
        {
            // Missing title data or a missing key leaves Settings unchanged.
            if(PlayFabTitleDataCtrl.TitleData != null && PlayFabTitleDataCtrl.TitleData.ContainsKey("workshopSettings"))
            {
                var settingsString = PlayFabTitleDataCtrl.TitleData["workshopSettings"];
                Settings = PlayFabSimpleJson.DeserializeObject<WorkshopSettings>(settingsString);
            }
        }
        #endregion

        #endregion

        #region Requests
        /// <summary>
        /// Only itemId, catalogName and transferToHardCurrency are sent to the cloud script.
        /// slotIndex, category, currency and price are used only for the metrics sent on success.
        /// </summary>
        public static void AddItemToWorkShop (string itemId, string catalogName, int slotIndex, string category, string currency, int price, Action callback = null, bool transferToHardCurrency = false)
        {
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "addToWorkshopQueue",
                FunctionParameter = new { itemId, catalogName, transferToHardCurrency },
                SpecificRevision = 782,
            };
            
            Action<ExecuteCloudScriptResult> onResult = result => 
            {
                // State handling and the caller's callback come first; metrics are reported
                // afterwards, and only for status "OK".
                ParseCloudscriptResult(result, callback);

                if (result.FunctionResult != null)
                {
                    var jsonResult = result.FunctionResult as PlayFab.Json.JsonObject;
                    var status = jsonResult["status"] as string;
                        
                    if (status == "OK")
                    {
                        Metrica.ReportEventWorkshopCraftStart (PlayerData.Level, slotIndex + 1, itemId, category,
                            currency, price);
                        // The price is reported as a negative currency change, so a price of 50
                        // becomes -50.
                        Metrica.ReportEventCurrency(currency,
                            -price, itemId, Metrica.CurrencyCategory.WORKSHOPCRAFTSTART,
                            category);
                    }
                }
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onResult, error => ProcessPlayfabError(error, callback));
        }

        /// <summary>
        /// itemIndex is sent to the server and also used to read the local progress entry for the
        /// metrics.
        /// </summary>
        public static void InstantProduceItem (int itemIndex, int realPrice, Action callback = null)
        {
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "produceItemImmediately",
                FunctionParameter = new { itemIndex },
                SpecificRevision = 782,
            };

            Action<ExecuteCloudScriptResult> onResult = result => 
            {
                //Metrica
                var inProduction = PlayerData.Progress[itemIndex];
                // Computed before the result is handled, from the progress as it is now. For
                // example, a ReadyTime 90 seconds after the server time gives 90, and an entry
                // without ReadyTime gives 0.
                var secondsLeft = inProduction.ReadyTime.HasValue ? (int)(PlayFabUtilities.ToDateTimeFromJavaMilliseconds(inProduction.ReadyTime.Value) - PlayFabCtrl.ServerTime).TotalSeconds : 0;
                
                ParseCloudscriptResult(result, callback);
                
                if (result.FunctionResult != null)
                {
                    var jsonResult = result.FunctionResult as PlayFab.Json.JsonObject;
                    var status = jsonResult["status"] as string;
                    
                    // The skip metrics are sent only when the server also returned "grantedItems".
                    if (status == "OK" && jsonResult.ContainsKey("grantedItems"))
                    {
                        // Metrica
                        Metrica.ReportEventWorkshopSkip (PlayerData.Level, inProduction.ItemId, "hard", secondsLeft);
                        Metrica.ReportEventHardCurrency(-realPrice, inProduction.ItemId, Metrica.CurrencyCategory.WORKSHOPSKIP, inProduction.CatalogName);
                    }
                }
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onResult, error => ProcessPlayfabError(error, callback));
        }
        
        /// <summary>
        /// A call made while a refresh is pending returns at once and never runs its callback.
        /// </summary>
        public static void RefreshWorkshopInfo (Action callback = null)
        {
            if (_refreshRequestInProgress)
                return;
            
            _refreshRequestInProgress = true;
            
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "refreshWorshopInfo",
                SpecificRevision = 782,
            };

            Action<ExecuteCloudScriptResult> onResult = result => 
            {
                ParseCloudscriptResult(result, callback);
                // The flag is cleared on both the result path and the error path.
                // ParseCloudscriptResult catches its own exceptions, so it cannot skip this line.
                _refreshRequestInProgress = false;
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onResult, error =>
            {
                ProcessPlayfabError(error, callback);
                _refreshRequestInProgress = false;
            });
        }
        #endregion

        #region Processing

        /// <summary>
        /// Stops at the first produced item; empty progress gives false.
        /// </summary>
        public static bool HasReadyItems ()
        {
            foreach (var item in PlayerData.Progress)
            {
                WorkshopHandlerState state = item.GetProducedItemState();
                if (state.Produced())
                    return true;
            }

            return false;
        }
        
        public static int ReadyItemsCount()
        {
            var count = 0;
            foreach (var item in PlayerData.Progress)
            {
                WorkshopHandlerState state = item.GetProducedItemState();
                if (state.Produced())
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Opposite of MaximumSlotsUsed, and both use only the slots unlocked at the player's
        /// level.
        /// </summary>
        public static bool HasFreeSlots ()
        {
            return AllAvailableByLevelSlots - UsedSlots > 0;
        }

        public static bool MaximumSlotsUsed ()
        {
            return AllAvailableByLevelSlots <= UsedSlots;
        }

        /// <summary>
        /// Levels past the end use the last entry; for example, with 5 levels, level 7 reads index
        /// 4. A negative level is not clamped.
        /// </summary>
        public static int GetExperienceForLevel (int level)
        {
            var resultIndex = level > Settings.Levels.Length - 1 ? Settings.Levels.Length - 1 : level;
            return Settings.Levels[resultIndex].Experience;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// On "OK", the caller's callback waits until user info has been reloaded. Every other
        /// outcome, including an exception, runs the callback at once and raises OnWorkshopError.
        /// </summary>
        static void ParseCloudscriptResult (ExecuteCloudScriptResult result, Action callback = null)
        {
            try
            {
                if (result.FunctionResult != null)
                {
                    Core.Debug.LogPlayFab(result.FunctionResult.ToString());

                    var json = result.FunctionResult as PlayFab.Json.JsonObject;
                    var status = json["status"] as string;
                    
                    if (status == "OK")
                    {
                        // Taken before the reload, so ProcessData sees the progress entries that
                        // the granted items came from.
                        lastSavedPlayerData = PlayerData;
                        
                        // The bool passed by UpdateUserInfo is ignored, so the callback and reward
                        // handling run either way.
                        Action<bool> callBack = (res) =>
                        {
                            if (callback != null)
                                callback();
                            
                            if (json.ContainsKey("grantedItems"))
                            {
                                // "grantedItems" holds a JSON string that needs a second
                                // deserialization into WorkshopRewards.
                                var newItems = json["grantedItems"] as string;
                                var rewardsInfo = PlayFabSimpleJson.DeserializeObject<WorkshopRewards>(newItems);

                                if (OnNewRewardsGranted != null)
                                    OnNewRewardsGranted(rewardsInfo);
                                
                                ProcessData(lastSavedPlayerData, rewardsInfo);
                                
                                // Runs after the metrics, so inventory listeners see the new items
                                // last.
                                PlayFabInventoryCtrl.UpdateInventoryWithoutChestContainers();
                            }
                        };
                        
                        PlayFabUserInfoCtrl.UpdateUserInfo (callBack, true, true);
                    }
                    else
                    {
                        if (callback != null)
                            callback();
                            
                        if (OnWorkshopError != null)
                            OnWorkshopError ();
                    }
                }
                else
                {
                    // A null FunctionResult means the script reported an error, so its message and
                    // stack are logged.
                    Core.Debug.LogErrorPlayFab("Error: " + result.Error.Message + "  Stack: " + result.Error.StackTrace);
                    
                    if (callback != null)
                        callback();

                    if (OnWorkshopError != null)
                        OnWorkshopError ();
                }
            }
            catch (Exception e)
            {
                if (callback != null)
                    callback();

                if (OnWorkshopError != null)
                    OnWorkshopError ();

                Core.Debug.LogError("Exception: " + e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// Logs the PlayFab error, then follows the same failure path: the callback first, then
        /// OnWorkshopError.
        /// </summary>
        static void ProcessPlayfabError (PlayFabError error, Action callback = null)
        {
            Core.Debug.LogError (error.ErrorMessage);
            
            if (callback != null)
                callback();

            if (OnWorkshopError != null)
                OnWorkshopError ();
        }

        /// <summary>
        /// Used only for analytics, and any exception is swallowed. Each produced item is matched
        /// to the first progress entry with the same ItemId, and items with no match are skipped.
        /// </summary>
        static void ProcessData (WorkshopPlayerData workshopPlayerData, WorkshopRewards rewards)
        {
            try
            {
                foreach (var producedItem in rewards.ProducedItems)
                {
                    var inProductionItem = workshopPlayerData.Progress.FirstOrDefault(item => item.ItemId == producedItem.ItemId);

                    if (inProductionItem == null)
                        continue;
                    
                    var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(inProductionItem.CatalogName, inProductionItem.ItemId);
                    
                    // Built only to read ItemInfo, SlotIndex, ItemId and IsChipItem for the
                    // metric.
                    WorkshopItemUIInfo widgetInfo = new WorkshopItemUIInfo (WorkshopHandlerState.Produced,
                        catalogItem, 0);
                    
                    // Real craft time is ReadyTime minus StartTime in seconds, or 0 when either is
                    // missing.
                    var realCraftTime = inProductionItem.ReadyTime.HasValue && inProductionItem.StartTime.HasValue ? 
                        (int)(PlayFabUtilities.ToDateTimeFromJavaMilliseconds(inProductionItem.ReadyTime.Value) - PlayFabUtilities.ToDateTimeFromJavaMilliseconds(inProductionItem.StartTime.Value)).TotalSeconds : 0;
                    // Measured from ReadyTime minus the item's TimeSeconds. For example, with
                    // TimeSeconds 60 and a server time 300 seconds after ReadyTime, the result is
                    // 360.
                    var idleWaitingTime = inProductionItem.ReadyTime == null ? 0 : 
                        (int) (PlayFabCtrl.ServerTime - PlayFabUtilities.ToDateTimeFromJavaMilliseconds(
                            inProductionItem.ReadyTime.Value -
                            widgetInfo.ItemInfo.TimeSeconds * 1000)).TotalSeconds;
                    // The category label is one of the two literal strings, chosen by IsChipItem.
                    Metrica.ReportEventWorkshopCraftFinish (PlayerData.Level, widgetInfo.SlotIndex+1, widgetInfo.ItemId, widgetInfo.IsChipItem ? "чип" : "ресурс", realCraftTime, idleWaitingTime);
                }
            }
            catch (Exception e)
            {
                // Logs the failure and drops the remaining metrics, so reward handling still goes
                // on.
                Core.Debug.LogErrorAnalytics("Обосралась анальная аналитика, честно и хуй с ней" + e.Message);
            }
        }
        #endregion
    }
}
