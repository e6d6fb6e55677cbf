/*
 * Keeps a static catalogue of gameplay items parsed from PlayFab title data, along with the
 * player's owned and unlocking items read through CloudScript, and runs timed-unlock and
 * pay-to-unlock requests. LoadGameplayItemsData fills the catalogue.
 * LoadPlayerUnlockableItemsState then fetches the player's records, and StartHandlingUnlockingItem
 * starts a per-item countdown coroutine for anything still unlocking. Every CloudScript result
 * passes through ScriptResultCallbackCoroutine on the single MonoBehaviour instance, which may
 * delay it when results arrive close together. The matching handler then updates the static lists
 * and raises OnPlayerItemsChanged. A static requestInProgress flag lets only one start or pay
 * request run at a time, and OnLogout resets all player state but keeps the catalogue.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

using Core.Metrica;
using Assets.Scripts.UI.ResultScreen;

using UI.UGUI;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// Singleton MonoBehaviour whose static members hold all data. The instance exists only to run
    /// coroutines, so Instance must be set before any CloudScript result or countdown is handled.
    /// </summary>
    public class UnlockableItemsManager : MonoBehaviour
    {
        /// <summary>
        /// Category keys of the title-data JSON, matched in ItemTypeFromCategoryName. Any other key
        /// becomes MapType.
        /// </summary>
        private const string ITEM_ABILITY_CATEGORY = "abilities";
        private const string ITEM_REINFORCEMENT_CATEGORY = "reinforcements";
        private const string ITEM_TOWER_CATEGORY = "towers";
        private const string ITEM_CHARACTER_CATEGORY = "characters";
        private const string ITEM_GUN_CATEGORY = "guns";

        /// <summary>
        /// Layout of one title-data item row. A row of exactly 6 fields has no custom data. A row
        /// of 7 or more fields carries custom data at index 6, and later fields are ignored.
        /// Shorter rows are dropped.
        /// </summary>
        private static int ITEM_FIELDS_COUNT_WITH_CUSTOM_DATA = 7;
        private static int ITEM_FIELDS_COUNT_WITHOUT_CUSTOM_DATA = 6;
        private static int ITEM_ID_FIELD_INDEX = 0;
        private static int ITEM_LEVEL_FIELD_INDEX = 1;
        private static int ITEM_PRICE_FIELD_INDEX = 2;
        private static int ITEM_DURATION_FIELD_INDEX = 3;
        private static int ITEM_INFOID_FIELD_INDEX = 4;
        private static int ITEM_BACKTYPE_FIELD_INDEX = 5;
        private static int ITEM_CUSTOM_DATA_FIELD_INDEX = 6;

        /// <summary>
        /// Set just before a start or pay request is sent. It is cleared by that request's error
        /// callback, by the result handler, or by OnLogout. While it is set, StartUnlockItemWithId
        /// and PayForUnlockItemWithId return without doing anything.
        /// </summary>
        private static bool requestInProgress = false;

        /// <summary>
        /// Assigned in Awake. Static methods use it for StartCoroutine and StopCoroutine.
        /// </summary>
        protected static UnlockableItemsManager Instance;

        /// <summary>
        /// The two handler shapes that ScriptResultCallbackCoroutine can dispatch to: player-state
        /// load, and unlock start or pay.
        /// </summary>
        private delegate void LoadUnlockableItemsScriptResultCallback(ExecuteCloudScriptResult result, string itemId, PlayFabCtrl.CallBackWithError callBack);

        private delegate void UnlockScriptResultCallback(ExecuteCloudScriptResult result, string itemId, Action<bool, string> callBack);

        /// <summary>
        /// Catalogue of every parsed item, unlockable or not, in title-data order. Lookups here
        /// return null until LoadGameplayItemsData has run.
        /// </summary>
        private static List<GameplayItemInfo> allGameplayItems = new List<GameplayItemInfo>();
        /// <summary>
        /// The player's item records. An unlockStartDate of DateTime.MinValue means fully unlocked;
        /// any other value means a timed unlock began at that moment.
        /// </summary>
        private static List<PlayerUnlockItem> playerUnlockedItems = new List<PlayerUnlockItem>();
        /// <summary>
        /// Countdown state keyed by item id. It exists only for items that are unlocking and had
        /// time left when handled.
        /// </summary>
        private static Dictionary<string, PlayerUnlockItemState> playerUnlockingItemStates = new Dictionary<string, PlayerUnlockItemState>();

        /// <summary>
        /// Raised with an item id when an item finishes unlocking by time, either reported by the
        /// server or found elapsed locally.
        /// </summary>
        static public Action<string> onNewItemDelegate;
        /// <summary>
        /// Raised after a player-state reload that was started by a finished countdown, carrying
        /// that item's id.
        /// </summary>
        static public Action<string> onUnlockFinishedDelegate;

        /// <summary>
        /// Throttle state for ScriptResultCallbackCoroutine. Results arriving within
        /// SCRIPT_OFFSET_SECONDS of the previous one raise the counter, and each positive counter
        /// value delays handling by counter times WAITING_OFFSET seconds.
        /// </summary>
        private DateTime lastScriptResultTime;
        /// <summary>
        /// Starts at -2, so two quick results in a row pass with no delay before any waiting
        /// begins.
        /// </summary>
        private int scriptResultCounter = -2;
        private const float SCRIPT_OFFSET_SECONDS = 15f;
        private const float WAITING_OFFSET = 8f;
        private const float MAX_WAITING_TIME = 16f;

        #region - - - - - - Initialization - - - - - -

        /// <summary>
        /// Set only after a successful player-state load, and cleared on logout.
        /// </summary>
        private static bool playerUnlockableItemsLoaded = false;
        public static bool PlayerUnlockableDataReceived { get { return playerUnlockableItemsLoaded; } }

        /// <summary>
        /// Keeps the first instance. A later duplicate destroys its own game object.
        /// </summary>
        private void Awake()
        {
            if (UnlockableItemsManager.Instance == this)
                return;

            if (UnlockableItemsManager.Instance != null)
            {
                Destroy(this.gameObject);
            }
            else
            {
                UnlockableItemsManager.Instance = this;
            }

            // Starts the throttle window from creation time, so results arriving in the first 15
            // seconds already count toward the counter.
            this.lastScriptResultTime = DateTime.Now;
        }

        void Start()
        {
            // Keeps the manager, and the coroutines running on it, alive across scene loads.
            DontDestroyOnLoad(this.gameObject);
        }

        #endregion - - - - - - Initialization - - - - - -

        #region - - - - - - Interfaces - - - - - -

        /// <summary>
        /// Linear search of the whole catalogue, any item type. Returns the first match, or null.
        /// </summary>
        public static GameplayItemInfo GamePlayItemInfoWithId(string itemId)
        {
            foreach (GameplayItemInfo info in allGameplayItems)
            {
                if (info.itemId == itemId)
                {
                    return info;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns items that require exactly this level: big-background items first, then the
        /// rest, each group in catalogue order. For example, a level holding [small A, big B, small
        /// C] gives [B, A, C]. The result is empty when the level is outside
        /// 0..PlayFabUserInfoCtrl.maxLevel.
        /// </summary>
        public static List<GameplayItemInfo> GetAllGameplayItemsForLevel(int level)
        {
            List<GameplayItemInfo> result = new List<GameplayItemInfo>();
            if (level >= 0 && level <= PlayFabUserInfoCtrl.maxLevel)
            {
                foreach (GameplayItemInfo info in allGameplayItems)
                {
                    if (info.requiredLevel == level && info.backType == GameplayItemBackgroundType.BigSizeBackground)
                        result.Add(info);
                }

                foreach (GameplayItemInfo info in allGameplayItems)
                {
                    if (info.requiredLevel == level && info.backType != GameplayItemBackgroundType.BigSizeBackground)
                        result.Add(info);
                }
            }

            return result;
        }

        /// <summary>
        /// Same lookup as GamePlayItemInfoWithId: first catalogue match of any type, or null.
        /// </summary>
        public static GameplayItemInfo GetGameplayItemInfo(string itemId)
        {
            foreach (GameplayItemInfo info in allGameplayItems)
            {
                if (info.itemId == itemId)
                {
                    return info;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns every catalogue item of the given type in catalogue order, including types that
        /// are not unlockable.
        /// </summary>
        public static List<GameplayItemInfo> GetAllGameplayItemWithType(GameplayItemType type)
        {
            List<GameplayItemInfo> result = new List<GameplayItemInfo>();
            foreach (GameplayItemInfo info in allGameplayItems)
            {
                if (info.itemType == type)
                {
                    result.Add(info);
                }
            }

            return result;
        }

        /// <summary>
        /// Counts only items with an active countdown state, not all records that have a start
        /// date.
        /// </summary>
        public static int CurrentlyUnlockingItemsCount()
        {
            return playerUnlockingItemStates.Keys.Count;
        }

        /// <summary>
        /// True only if the id is in the catalogue and its type is ability, reinforcement, tower or
        /// gun.
        /// </summary>
        public static bool IsUnlockableItemWithId(string itemId)
        {
            GameplayItemInfo unlockable = UnlockableItemInfoWithId(itemId);
            return (unlockable != null);
        }

        /// <summary>
        /// Returns 0 for ids that are unknown or not unlockable.
        /// </summary>
        public static int RequiredLevelForUnlockableItemWithId(string itemId)
        {
            GameplayItemInfo unlockable = UnlockableItemInfoWithId(itemId);
            return (unlockable?.requiredLevel ?? 0);
        }

        /// <summary>
        /// Seconds left from the live countdown state. Returns 0 when no countdown is running for
        /// the id.
        /// </summary>
        public static int RemainingTimeoutForUnlockableItemWithId(string itemId)
        {
            return playerUnlockingItemStates.ContainsKey(itemId) ? playerUnlockingItemStates[itemId].unlockRemainingTime : 0;
        }

        /// <summary>
        /// Returns 0 for ids that are unknown or not unlockable.
        /// </summary>
        public static int UnlockPriceForUnlockableItemWithId(string itemId)
        {
            GameplayItemInfo unlockable = UnlockableItemInfoWithId(itemId);
            return (unlockable?.unlockPrice ?? 0);
        }

        public static bool UnlockRequestInProgress()
        {
            return requestInProgress;
        }

        /// <summary>
        /// Checks run in this order: not an unlockable item gives Locked; player level too low
        /// gives LockedByLevel; purchasable items are decided by ownership; guns are Unlocked;
        /// free, instant abilities, towers and reinforcements are Unlocked; a player record gives
        /// Unlocked or Unlocking; anything else is Locked. For example, a tower needing level 3
        /// with price 0 and duration 0 is Unlocked for a level-5 player without any record.
        /// </summary>
        public static UnlockableItemFrontendState FrontendStateForUnlockableItemWithId(string itemId)
        {
            // Computed up front but only used after the level check has passed.
            bool isPurchasableItem = Network.Purchases.PurchaseManagers.PurchasableItemsManager.IsPurchasableItem(itemId);

            GameplayItemInfo unlockableItemInfo = UnlockableItemInfoWithId(itemId);
            if (unlockableItemInfo != null)
            {
                if (unlockableItemInfo.requiredLevel > PlayFabUserInfoCtrl.currentLevel)
                {
                    return UnlockableItemFrontendState.ItemLockedByLevel;
                }

                if (isPurchasableItem)
                {
                    return GetPurchasableItemState(itemId);
                }

                if (unlockableItemInfo.itemType == GameplayItemType.GunType)
                {
                    return UnlockableItemFrontendState.ItemUnlocked;
                }

                if (unlockableItemInfo.itemType == GameplayItemType.AbilityType ||
                    unlockableItemInfo.itemType == GameplayItemType.TowerType ||
                    unlockableItemInfo.itemType == GameplayItemType.ReinforcementType)
                {
                    if (unlockableItemInfo.unlockDuration == 0 && unlockableItemInfo.unlockPrice == 0)
                    {
                        return UnlockableItemFrontendState.ItemUnlocked;
                    }
                }

                PlayerUnlockItem playerUnlockItem = PlayerUnlockItemWithId(itemId);
                if (playerUnlockItem != null)
                {
                    // A MinValue start date means the unlock is complete. Any other date means the
                    // timer is still running, even if its time has already passed locally.
                    UnlockableItemFrontendState result = (playerUnlockItem.unlockStartDate == DateTime.MinValue) ? UnlockableItemFrontendState.ItemUnlocked : UnlockableItemFrontendState.ItemUnlocking;
                    return result;
                }

                return UnlockableItemFrontendState.ItemLocked;
            }

            return UnlockableItemFrontendState.ItemLocked;
        }

        /// <summary>
        /// For purchasable items, any record counts as unlocked, including one that carries an
        /// unlock start date.
        /// </summary>
        private static UnlockableItemFrontendState GetPurchasableItemState(string itemId)
        {
            PlayerUnlockItem playerUnlockItem = PlayerUnlockItemWithId(itemId);

            return playerUnlockItem == null ? UnlockableItemFrontendState.ItemAvailableToBuy : UnlockableItemFrontendState.ItemUnlocked;
        }

        /// <summary>
        /// True for any record, including items whose unlock is still in progress.
        /// </summary>
        public static bool PlayerHasItem(string itemId)
        {
            PlayerUnlockItem playerUnlockItem = PlayerUnlockItemWithId(itemId);

            return playerUnlockItem != null;
        }

        /// <summary>
        /// Parses the title-data value "unlockableItemsInfo", which is JSON mapping each category
        /// name to rows of string fields. The list is cleared first, so after an exception it holds
        /// only the rows parsed before the failure. OnUnlockableItemsDataFilled is raised in both
        /// cases.
        /// </summary>
        public static void LoadGameplayItemsData()
        {
            try
            {
                allGameplayItems.Clear();
                // Throws if the key is missing from title data. The catch below handles it.
                string unlockableItems = PlayFabTitleDataCtrl.TitleData["unlockableItemsInfo"];
                Dictionary<string, List<List<string>>> deserilaziedValue = JsonWrapper.DeserializeObject<Dictionary <string, List<List<string>>>>(unlockableItems);

                foreach (string category in deserilaziedValue.Keys)
                {
                    List<List<string>> items = deserilaziedValue[category];
                    foreach (List<string> item in items)
                    {
                        // Rows with the wrong field count come back null and are skipped. A
                        // non-numeric level, price, duration or background field throws and stops
                        // parsing of all remaining rows.
                        GameplayItemInfo info = UnlockableItemFromTitleDataInfo(category, item);
                        if (info != null)
                            allGameplayItems.Add(info);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("UpdateLocalBanSettings ERROR: " + ex);
            }

            OnUnlockableItemsDataFilled?.Invoke(allGameplayItems);
        }

        /// <summary>
        /// Reads the player's unlock records through CloudScript. The result goes through the
        /// throttle coroutine and then to LoadPlayerUnlockableItemsStateResultCallback. On a
        /// request error, callBack gets (false, null, false). unlockedItemId is forwarded to
        /// onUnlockFinishedDelegate after a successful load.
        /// </summary>
        public static void LoadPlayerUnlockableItemsState(string unlockedItemId = null, PlayFabCtrl.CallBackWithError callBack = null)
        {
            // All three CloudScript calls here pin the same SpecificRevision, so the server
            // functions they call must exist in that revision.
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "readPlayerUnlockableItemsState",
                SpecificRevision = 782
            };

            Action<ExecuteCloudScriptResult> onScriptResultCallback =
            (ExecuteCloudScriptResult result) =>
            {
                Instance.StartCoroutine(Instance.ScriptResultCallbackCoroutine(result, null, unlockedItemId, null, Instance.LoadPlayerUnlockableItemsStateResultCallback, callBack));
            };

            Action<PlayFabError> onErrorCallback =
            (PlayFabError error) =>
            {
                // The callback runs before the shared error handler, so callers learn of the
                // failure first.
                callBack?.Invoke(false, null, false);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onScriptResultCallback, onErrorCallback);
        }

        /// <summary>
        /// Begins a timed unlock. Guards run in order: a request already in flight returns
        /// silently; an existing record shows an "already unlocking" or "already unlocked" error;
        /// an unknown item or too low a level fails validation. The flag is set only after every
        /// guard has passed.
        /// </summary>
        public static void StartUnlockItemWithId(string itemId, Action<bool, string> callBack = null)
        {
            if (requestInProgress)
            {
                return;
            }

            PlayerUnlockItem playerUnlockItem = PlayerUnlockItemWithId(itemId);
            if (playerUnlockItem != null)
            {
                bool isUnlocking = playerUnlockItem.unlockStartDate != DateTime.MinValue;
                NotificationViewManager.ShowErrorWindow(isUnlocking ? "playfab_error_item_already_unlocking" : "playfab_error_item_already_unlocked");
                return;
            }

            if (!ValidateUnlockableItemWithId(itemId))
            {
                return;
            }

            // Blocks further start and pay requests until the result handler or the error callback
            // clears the flag.
            requestInProgress = true;

            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "startUnlockPlayerItem",
                FunctionParameter = new { itemId },
                SpecificRevision = 782
            };

            Action<ExecuteCloudScriptResult> onScriptResultCallback =
            (ExecuteCloudScriptResult result) =>
            {
                Instance.StartCoroutine(Instance.ScriptResultCallbackCoroutine(result, Instance.StartUnlockItemWithIdResultCallback, itemId, callBack, null));
            };

            Action<PlayFabError> onErrorCallback =
            (PlayFabError error) =>
            {
                requestInProgress = false;
                callBack?.Invoke(false, itemId);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onScriptResultCallback, onErrorCallback);
        }

        /// <summary>
        /// Unlocks an item at once for currency, either as a fresh unlock or to skip a running
        /// timer. buyPrice overrides the catalogue price, and it is used only for the analytics
        /// event.
        /// </summary>
        public static void PayForUnlockItemWithId(string itemId, Action<bool, string> callBack = null, int? buyPrice  = null)
        {
            if (requestInProgress)
            {
                return;
            }

            PlayerUnlockItem playerUnlockItem = PlayerUnlockItemWithId(itemId);
            bool isUnlocked = playerUnlockItem != null && playerUnlockItem.unlockStartDate == DateTime.MinValue;
            if (isUnlocked)
            {
                NotificationViewManager.ShowErrorWindow("playfab_error_item_already_unlocked");
                return;
            }

            if (!ValidateUnlockableItemWithId(itemId))
            {
                return;
            }

            // When a timer is running, its countdown and local record are removed before the
            // request is sent. Until a success or a state reload, the item therefore reads as
            // Locked.
            bool isUnlocking = playerUnlockItem != null && playerUnlockItem.unlockStartDate != DateTime.MinValue;
            if (isUnlocking)
            {
                if (playerUnlockingItemStates.ContainsKey(itemId))
                {
                    PlayerUnlockItemState unlockingState = playerUnlockingItemStates[itemId];
                    if (unlockingState.unlockTimerCoroutine != null)
                    {
                        Instance.StopCoroutine(unlockingState.unlockTimerCoroutine);
                        unlockingState.unlockTimerCoroutine = null;
                    }
                    playerUnlockingItemStates.Remove(itemId);
                }

                // isUnlocking guarantees that a record with this id exists, so First finds it.
                PlayerUnlockItem unlockingItem = playerUnlockedItems.First(item => item.itemId == itemId);
                if (unlockingItem != null)
                {
                    playerUnlockedItems.Remove(unlockingItem);
                    OnPlayerItemsChanged?.Invoke(playerUnlockedItems);
                }
            }

            requestInProgress = true;

            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "payForUnlockPlayerItem",
                FunctionParameter = new { itemId },
                SpecificRevision = 782
            };

            Action<ExecuteCloudScriptResult> onScriptResultCallback =
            (ExecuteCloudScriptResult result) =>
            {
                // Reports a negative hard-currency amount: buyPrice if given, otherwise the
                // catalogue price. For example, a price of 50 reports -50. The item type name
                // without "Type" is the label, so TowerType becomes "Tower". This runs for every
                // script result, before the status is checked.
                GameplayItemInfo gameplayItemInfo = GamePlayItemInfoWithId(itemId);
                Metrica.ReportEventHardCurrency(-(buyPrice != null ? buyPrice.Value : gameplayItemInfo.unlockPrice),
                                                itemId,
                                                Metrica.CurrencyCategory.SKIP,
                                                "Unlock",
                                                gameplayItemInfo.itemType.ToString().Replace("Type", string.Empty));
                Instance.StartCoroutine(Instance.ScriptResultCallbackCoroutine(result, Instance.PayForUnlockItemWithIdResultCallback, itemId, callBack, null));
            };

            Action<PlayFabError> onErrorCallback =
            (PlayFabError error) =>
            {
                requestInProgress = false;
                callBack?.Invoke(false, itemId);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onScriptResultCallback, onErrorCallback);
        }

        /// <summary>
        /// Delays handling of results that arrive in quick succession. Within 15 seconds of the
        /// last result, the counter goes -2 → -1 → 0 with no wait, then 1 waits 8 s and 2 waits 16
        /// s. Reaching 16 s resets the counter to -2. A gap of 15 seconds or more also resets it.
        /// The handler then runs on the instance.
        /// </summary>
        private IEnumerator ScriptResultCallbackCoroutine(ExecuteCloudScriptResult result, UnlockScriptResultCallback resultCallback, string itemId, 
                                                            Action<bool, string> unlockItemCallback, LoadUnlockableItemsScriptResultCallback loadUnlockableItemsCallback = null,
                                                            PlayFabCtrl.CallBackWithError callBackError = null)
        {
            if (DateTime.Now.Subtract(this.lastScriptResultTime).TotalSeconds < SCRIPT_OFFSET_SECONDS)
            {
                scriptResultCounter++;
                if (this.scriptResultCounter > 0)
                {
                    // Uses real time, so pausing Time.timeScale does not stretch the delay.
                    yield return new WaitForSecondsRealtime(this.scriptResultCounter * WAITING_OFFSET);

                    // Once the delay has reached MAX_WAITING_TIME, the cycle restarts, so the next
                    // quick results run without delay again.
                    if (this.scriptResultCounter * WAITING_OFFSET >= MAX_WAITING_TIME)
                    {
                        this.scriptResultCounter = -2;
                    }
                }
            }
            else
            {
                this.scriptResultCounter = -2;
            }

            // Stamped after any wait, so the next result's 15-second window is measured from when
            // this one was actually handled.
            this.lastScriptResultTime = DateTime.Now;

            // Start and pay results carry resultCallback. Player-state loads pass null here and
            // use the load handler instead.
            if (resultCallback != null)
                resultCallback(result, itemId, unlockItemCallback);
            else
                loadUnlockableItemsCallback?.Invoke(result, itemId, callBackError);
        }

        /// <summary>
        /// Handles the pay result. "OK" adds a record with a MinValue start date, meaning fully
        /// unlocked, refreshes user info and reports success. "ERROR" shows the server message,
        /// reloads player state and reports failure. Any other status only reports failure.
        /// </summary>
        private void PayForUnlockItemWithIdResultCallback(ExecuteCloudScriptResult result, string itemId, Action<bool, string> callBack)
        {
            try
            {
                // Cleared first, so any outcome below, including a parse exception, frees the
                // flag.
                requestInProgress = false;

                // If FunctionResult is not a JsonObject, resultObject is null and the next line
                // throws into the catch, which reloads state.
                JsonObject resultObject = result.FunctionResult as JsonObject;
                string scriptFunctionResult = resultObject["status"] as string;
                if (scriptFunctionResult == "OK")
                {
                    PlayerUnlockItem item = new PlayerUnlockItem { itemId = itemId, unlockStartDate = DateTime.MinValue };
                    playerUnlockedItems.Add(item);

                    PlayFabUserInfoCtrl.UpdateUserInfo(null, true, false);

                    callBack?.Invoke(true, itemId);

                    if (result.FunctionResult != null)
                    {
                        PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());
                    }

                    OnPlayerItemsChanged?.Invoke(playerUnlockedItems);
                }
                else if (scriptFunctionResult == "ERROR")
                {
                    string errorMessage = resultObject["messageValue"] as string;
                    NotificationViewManager.ShowErrorWindow(errorMessage);

                    LoadPlayerUnlockableItemsState();

                    callBack?.Invoke(false, itemId);

                    Debug.LogError(result.FunctionResult);
                }
                else
                {
                    callBack?.Invoke(false, itemId);

                    Debug.LogError(result.FunctionResult);
                }
            }
            catch (Exception e)
            {
                LoadPlayerUnlockableItemsState();
                callBack?.Invoke(false, itemId);

                Debug.LogError($"payForUnlockPlayerItem parse: {result.FunctionResult} || {e}");
            }
        }

        /// <summary>
        /// Handles the timed-unlock result. "OK" records the server's start time and starts the
        /// local countdown. "ERROR" shows the localized server message. All failures report false
        /// to the caller.
        /// </summary>
        private void StartUnlockItemWithIdResultCallback(ExecuteCloudScriptResult result, string itemId, Action<bool, string> callBack)
        {
            try
            {
                requestInProgress = false;

                JsonObject resultObject = result.FunctionResult as JsonObject;
                string scriptFunctionResult = resultObject["status"] as string;
                if (scriptFunctionResult == "OK")
                {
                    string unlockItemStartDate = resultObject["unlockStartDateValue"] as string;
                    PlayerUnlockItem item = new PlayerUnlockItem();
                    item.itemId = itemId;
                    // The server sends milliseconds since 1970-01-01 as a string. For example,
                    // "86400000" becomes 1970-01-02 00:00.
                    item.unlockStartDate = new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(Convert.ToDouble(unlockItemStartDate));
                    playerUnlockedItems.Add(item);

                    // Creates the countdown state before callers are notified, so
                    // RemainingTimeoutForUnlockableItemWithId already returns the time left.
                    StartHandlingUnlockingItem(item);

                    callBack?.Invoke(true, itemId);

                    PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());

                    OnPlayerItemsChanged?.Invoke(playerUnlockedItems);
                }
                else if (scriptFunctionResult == "ERROR")
                {
                    string errorMessage = Localization.Get(resultObject["messageValue"] as string, true);
                    NotificationViewManager.ShowErrorWindow(errorMessage);

                    callBack?.Invoke(false, itemId);

                    Debug.LogError(result.FunctionResult);
                }
                else
                {
                    callBack?.Invoke(false, itemId);

                    Debug.LogError(result.FunctionResult);
                }
            }
            catch (Exception e)
            {
                LoadPlayerUnlockableItemsState();
                callBack?.Invoke(false, itemId);

                Debug.LogError($"startUnlockPlayerItem parse: {result.FunctionResult} || {e}");
            }
        }

        /// <summary>
        /// Replaces the player's records with the server copy, announces items the server reports
        /// as unlocked by time, and resumes countdowns. It then marks data as loaded and notifies
        /// callers. A non-OK status or a parse failure reports (false, null, false).
        /// </summary>
        private void LoadPlayerUnlockableItemsStateResultCallback(ExecuteCloudScriptResult result, string unlockedItemId, PlayFabCtrl.CallBackWithError callBack)
        {
            try
            {
                JsonObject resultObject = result.FunctionResult as JsonObject;
                string scriptFunctionResult = resultObject["status"] as string;
                if (scriptFunctionResult == "OK")
                {
                    string unlockableItemsString = resultObject["unlockItems"] as string;
                    // "unlockItems" is itself a JSON string mapping each item id to a start time
                    // in milliseconds, or an empty value for fully unlocked items.
                    Dictionary<string, string> unlockableItems = JsonWrapper.DeserializeObject<Dictionary<string, string>>(unlockableItemsString);

                    playerUnlockedItems.Clear();

                    foreach (string id in unlockableItems.Keys)
                    {
                        PlayerUnlockItem item = PlayerUnlockItemFromLoadedData(unlockableItems, id);
                        playerUnlockedItems.Add(item);
                    }

                    string newItemsUnlockedByTimeString = resultObject["unlockedByTime"] as string;
                    // Ids the server moved to unlocked since the last read. Each one is marked new
                    // and announced.
                    List<string> newItemsUnlockedByTime = new List<string>(JsonWrapper.DeserializeObject<List<string>>(newItemsUnlockedByTimeString));

                    foreach (string newItemId in newItemsUnlockedByTime)
                    {
                        NewItemsCtrl.AddNewUnlockedItem(newItemId);
                        onNewItemDelegate?.Invoke(newItemId);
                    }

                    // An item that already has countdown state only gets its remaining time
                    // refreshed. Others get a new coroutine, or are marked unlocked if their time
                    // has already passed.
                    foreach (PlayerUnlockItem unlockItem in playerUnlockedItems)
                    {
                        StartHandlingUnlockingItem(unlockItem);
                    }

                    // Only reloads started by a finished countdown pass an id, so ordinary loads
                    // do not raise this.
                    if (onUnlockFinishedDelegate != null && !string.IsNullOrEmpty(unlockedItemId))
                    {
                        onUnlockFinishedDelegate(unlockedItemId);
                    }

                    playerUnlockableItemsLoaded = true;
                    callBack?.Invoke(true, null, false);

                    PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());

                    OnPlayerItemsChanged?.Invoke(playerUnlockedItems);
                }
                else
                {
                    callBack?.Invoke(false, null, false);
                    Debug.LogError(result.FunctionResult);
                }
            }
            catch (Exception e)
            {
                callBack?.Invoke(false, null, false);

                Debug.LogError($"readPlayerUnlockableItemsState parse: {result.FunctionResult} || {e}");
            }
        }

        /// <summary>
        /// Clears all player state after logout and stops every countdown coroutine. The item
        /// catalogue is kept. This needs the singleton to exist.
        /// </summary>
        public static void OnLogout()
        {
            if (Instance == null)
            {
                Debug.LogError("Unlockable Items Manager isn't initialized!");
                return;
            }

            playerUnlockedItems.Clear();

            requestInProgress = false;

            // Stopping each timer before clearing prevents a countdown from finishing later and
            // reloading the logged-out player's state.
            foreach (string unlockingItemId in playerUnlockingItemStates.Keys)
            {
                PlayerUnlockItemState unlockState = playerUnlockingItemStates[unlockingItemId];
                if (unlockState.unlockTimerCoroutine != null)
                {
                    Instance.StopCoroutine(unlockState.unlockTimerCoroutine);
                    unlockState.unlockTimerCoroutine = null;
                }
            }

            playerUnlockingItemStates.Clear();

            playerUnlockableItemsLoaded = false;
        }

        /// <summary>
        /// Raised after every catalogue load, even a failed one, with the shared list itself.
        /// </summary>
        public static Action<List<GameplayItemInfo>> OnUnlockableItemsDataFilled;
        /// <summary>
        /// Raised with the shared record list whenever records are added, removed or reloaded.
        /// </summary>
        public static Action<List<PlayerUnlockItem>> OnPlayerItemsChanged;

        #endregion - - - - - - Interfaces - - - - - -

        #region - - - - - - Private Functions - - - - - -

        /// <summary>
        /// Does nothing for records already fully unlocked. For example, a 60000 ms duration
        /// started 20 s ago by server time gives 40 s left, so a new state is stored and its
        /// countdown coroutine starts.
        /// </summary>
        private static void StartHandlingUnlockingItem(PlayerUnlockItem unlockItem)
        {
            if (unlockItem.unlockStartDate != DateTime.MinValue)
            {
                int remainingTime = RemainingUnlockTime(unlockItem);

                if (remainingTime > 0)
                {
                    if (playerUnlockingItemStates.ContainsKey(unlockItem.itemId))
                    {
                        PlayerUnlockItemState state = playerUnlockingItemStates[unlockItem.itemId];
                        state.unlockRemainingTime = remainingTime;                  // Update unlockRemainingTime after callLoad times.
                    }
                    else
                    {
                        PlayerUnlockItemState state = new PlayerUnlockItemState();
                        state.unlockRemainingTime = remainingTime;
                        playerUnlockingItemStates[unlockItem.itemId] = state;

                        state.unlockTimerCoroutine = Instance.StartCoroutine(Instance.UnlockTimeoutCoroutine(state));
                    }
                }
                else
                {
                    // The time ran out while no countdown was running, so the record is flipped to
                    // unlocked locally and announced as new.
                    unlockItem.unlockStartDate = DateTime.MinValue;

                    NewItemsCtrl.AddNewUnlockedItem(unlockItem.itemId);
                    onNewItemDelegate?.Invoke(unlockItem.itemId);
                }
            }
        }

        /// <summary>
        /// Returns start time plus unlockDuration milliseconds, minus PlayFabCtrl.ServerTime,
        /// truncated to whole seconds. For example, 1.9 s left gives 1 and 0.5 s gives 0, which
        /// callers treat as elapsed. Returns 0 for unlocked records and for items that are unknown
        /// or not unlockable.
        /// </summary>
        private static int RemainingUnlockTime(PlayerUnlockItem unlockItem)
        {
            if (unlockItem.unlockStartDate != DateTime.MinValue)
            {
                GameplayItemInfo itemInfo = UnlockableItemInfoWithId(unlockItem.itemId);
                if (itemInfo != null)
                {
                    DateTime unlockUntilDate = unlockItem.unlockStartDate.AddMilliseconds(itemInfo.unlockDuration);
                    DateTime now = PlayFabCtrl.ServerTime;
                    double remainingTime = unlockUntilDate > now ? (unlockUntilDate - now).TotalSeconds : 0;
                    return (int)remainingTime;
                }
            }

            return 0;
        }

        /// <summary>
        /// Counts the state down once per scaled-time second. The decrement comes before the wait,
        /// so 3 seconds reads 2 immediately and the loop ends after three waits. When it reaches
        /// zero, the state is removed and player state is reloaded with this item's id.
        /// </summary>
        private IEnumerator UnlockTimeoutCoroutine(PlayerUnlockItemState unlockState)
        {
            while (unlockState.unlockRemainingTime > 0)
            {
                unlockState.unlockRemainingTime--;

                yield return new WaitForSeconds(1.0f);
            }

            // At this point the coroutine is finishing, and clearing the reference stops other
            // code from trying to stop it later.
            if (unlockState.unlockTimerCoroutine != null)
            {
                StopCoroutine(unlockState.unlockTimerCoroutine);
                unlockState.unlockTimerCoroutine = null;
            }

            // The item id is found by matching the state object itself, because the state does not
            // store its own id.
            KeyValuePair<string, PlayerUnlockItemState> item = playerUnlockingItemStates.First(keyValuePair => keyValuePair.Value == unlockState);

            string itemId = item.Key;

            playerUnlockingItemStates.Remove(itemId);

            // Passing the id makes the reload raise onUnlockFinishedDelegate for this item once
            // the server confirms the unlock.
            LoadPlayerUnlockableItemsState(itemId);
        }

        /// <summary>
        /// Builds one catalogue entry from a row of strings laid out as id, level, price, duration
        /// in ms, infoId, background type and optional custom data. Returns null for a null row or
        /// one with fewer than 6 fields.
        /// </summary>
        private static GameplayItemInfo UnlockableItemFromTitleDataInfo(string categoryName, List<string> titleDataItemInfo)
        {
            if (titleDataItemInfo != null)
            {
                // 7 or more fields means custom data is present, and field 6 is used.
                bool hasCustomData = (titleDataItemInfo.Count >= ITEM_FIELDS_COUNT_WITH_CUSTOM_DATA);

                if (hasCustomData || titleDataItemInfo.Count == ITEM_FIELDS_COUNT_WITHOUT_CUSTOM_DATA)
                {
                    GameplayItemInfo item = new GameplayItemInfo
                    {
                        itemId = titleDataItemInfo[ITEM_ID_FIELD_INDEX],
                        requiredLevel = int.Parse(titleDataItemInfo[ITEM_LEVEL_FIELD_INDEX]),
                        unlockPrice = int.Parse(titleDataItemInfo[ITEM_PRICE_FIELD_INDEX]),
                        unlockDuration = int.Parse(titleDataItemInfo[ITEM_DURATION_FIELD_INDEX]),
                        infoId = titleDataItemInfo[ITEM_INFOID_FIELD_INDEX],
                        backType = (GameplayItemBackgroundType)int.Parse(titleDataItemInfo[ITEM_BACKTYPE_FIELD_INDEX]),
                        itemType = ItemTypeFromCategoryName(categoryName)
                    };

                    // Only ability, reinforcement, tower and gun items are flagged, and only
                    // flagged items are visible to UnlockableItemInfoWithId.
                    item.isUnlockable = IsUnlockableItemType(item.itemType);
                    item.CustomData = hasCustomData ? titleDataItemInfo[ITEM_CUSTOM_DATA_FIELD_INDEX] : null;

                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a JSON category key to an item type. Any key not listed falls back to MapType.
        /// </summary>
        private static GameplayItemType ItemTypeFromCategoryName(string itemCategoryName)
        {
            switch (itemCategoryName)
            {
                case ITEM_ABILITY_CATEGORY:
                    return GameplayItemType.AbilityType;
                case ITEM_REINFORCEMENT_CATEGORY:
                    return GameplayItemType.ReinforcementType;
                case ITEM_TOWER_CATEGORY:
                    return GameplayItemType.TowerType;
                case ITEM_CHARACTER_CATEGORY:
                    return GameplayItemType.CharacterType;
                case ITEM_GUN_CATEGORY:
                    return GameplayItemType.GunType;
                default:
                    return GameplayItemType.MapType;
            }
        }

        /// <summary>
        /// Characters and maps are excluded, so unlock lookups, validation and state queries treat
        /// them as unknown.
        /// </summary>
        private static bool IsUnlockableItemType(GameplayItemType itemType)
        {
            return (itemType == GameplayItemType.AbilityType
                    || itemType == GameplayItemType.ReinforcementType
                    || itemType == GameplayItemType.TowerType
                    || itemType == GameplayItemType.GunType);
        }

        /// <summary>
        /// An empty value means fully unlocked (MinValue). Otherwise the value is parsed as
        /// milliseconds since 1970-01-01. Returns null when the id is empty or absent from the
        /// data.
        /// </summary>
        private static PlayerUnlockItem PlayerUnlockItemFromLoadedData(Dictionary<string, string> dataDictionary, string itemId)
        {
            if (!string.IsNullOrEmpty(itemId) && dataDictionary.ContainsKey(itemId))
            {
                PlayerUnlockItem item = new PlayerUnlockItem
                {
                    itemId = itemId
                };

                string value = dataDictionary[itemId];

                item.unlockStartDate = !string.IsNullOrEmpty(value) ? new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(Convert.ToDouble(value)) : DateTime.MinValue;

                return item;
            }

            return null;
        }

        /// <summary>
        /// Passes only for an unlockable item the player's level allows. Otherwise it shows a
        /// level-restriction or unknown-item error window and returns false.
        /// </summary>
        private static bool ValidateUnlockableItemWithId(string itemId)
        {
            GameplayItemInfo unlockableItemInfo = UnlockableItemInfoWithId(itemId);

            if (unlockableItemInfo != null)
            {
                if (PlayFabUserInfoCtrl.currentLevel >= unlockableItemInfo.requiredLevel)
                {
                    return true;
                }

                NotificationViewManager.ShowErrorWindow("playfab_error_unlock_item_level_restriction");
            }
            else
            {
                NotificationViewManager.ShowErrorWindow("playfab_error_unknown_unlockable_item");
            }

            return false;
        }

        /// <summary>
        /// Takes the first catalogue entry with this id and returns it only if it is flagged
        /// unlockable. Otherwise it returns null.
        /// </summary>
        public static GameplayItemInfo UnlockableItemInfoWithId(string itemId)
        {
            GameplayItemInfo itemInfo = allGameplayItems.Find(item => item.itemId == itemId);
            return itemInfo != null && itemInfo.isUnlockable ? itemInfo : null;
        }

        /// <summary>
        /// Linear search of the player's records. Returns the first match, or null.
        /// </summary>
        private static PlayerUnlockItem PlayerUnlockItemWithId(string itemId)
        {
            foreach (PlayerUnlockItem item in playerUnlockedItems)
            {
                if (item.itemId == itemId)
                {
                    return item;
                }
            }

            return null;
        }

        #endregion - - - - - - Private Functions - - - - - -
    }
}
