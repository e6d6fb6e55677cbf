/*
 * Keeps the signed-in player's PlayFab data in static caches: currency balances, read-only data,
 * profile locations, level and match statistics. It wraps the PlayFab calls that refresh those
 * caches and raises static Action events after each refresh. UpdateUserInfo fetches combined info,
 * replaces the caches and parses the level from read-only data. It then chains into
 * BuyLevelSavely, which runs the "buyLevels" cloud script once the "EX" balance covers the next
 * level, and only then calls the caller back. Private user data is written through UpdateUserData
 * and read through GetUserData, and loaded records are mirrored into
 * PlayFabBasicLoader.Instance.userDataDictionary, which the room helpers read and patch. Every
 * result arrives asynchronously through PlayFab success or error callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using Core.PlayFab.Structures;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using Debug = Core.Debug;
using Core.Metrica;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// Apart from Awake, every member is static, so the caches and events are shared by all callers
    /// rather than held per component.
    /// </summary>
    public class PlayFabUserInfoCtrl : MonoBehaviour
    {
        public const string READ_ONLY_DATA_CODE_SEASON_STATS = "SeasonStats";
        public const string READ_ONLY_DATA_CODE_LAST_REWARD_TIME = "dailyRevard";
        public const string READ_ONLY_DATA_CODE_LAST_REWARD_INDEX = "dailyRevardIndex";
        public const string READ_ONLY_DATA_CODE_CHEST_DROP_INFO = "ChestDrop";
        /// <summary>
        /// Read-only data key whose value RecalculateLevel parses as an integer to get the current
        /// level.
        /// </summary>
        protected const string READ_ONLY_DATA_CODE_LEVEL = "level";
        public const string CONDITIONS_KINGDOM = "ConditionsKingdom";
        /// <summary>
        /// On failure, dict is null, so handlers must check result before reading it.
        /// </summary>
        public delegate void LoadPrivateDataCallBack(bool result, Dictionary<string, UserDataRecord> dict);
        public delegate void OnFinishGameCallBack(bool result, int oldRank, int newRank, int oldRatingPosition, int newRatingPosition, int winStreakValue);
        /// <summary>
        /// Leaderboard is null whenever result is false.
        /// </summary>
        public delegate void OnGetLeaderboardCallBack(bool result, List<PlayerLeaderboardEntry> Leaderboard);

        /// <summary>
        /// Replaced as a whole by UpdateUserInfo. The "EX" entry holds level points. It stays empty
        /// until the first fetch, so GetCurrency returns 0 before then.
        /// </summary>
        private static Dictionary<string, int> userCurrencyBalances = new Dictionary<string, int>();

        /// <summary>
        /// UpdateUserInfo reassigns this field rather than filling it, so a reference taken earlier
        /// from userReadOnlyData keeps pointing at the old dictionary.
        /// </summary>
        private static Dictionary<string, UserDataRecord> _userReadOnlyData = new Dictionary<string, UserDataRecord>();
        public static Dictionary<string, UserDataRecord> userReadOnlyData => _userReadOnlyData;

        /// <summary>
        /// These events fire after the matching cache has been replaced, so handlers read fresh
        /// values.
        /// </summary>
        public static System.Action onUpdateCurrency;
        public static System.Action onUpdateReadOnlyData;
        public static System.Action onUpdatePrivateData;
        public static System.Action OnUpdateStatistics;
        /// <summary>
        /// Set only when UpdateUserInfo asks for the profile, which happens only when
        /// updateCurrency is true.
        /// </summary>
        public static PlayerProfileModel userPayload { get; private set; }
        private static List<LocationModel> locations = new List<LocationModel>();
        public static List<LocationModel> Locations
        {
            get
            {
                return locations;
            }
            // Null or empty assignments are ignored, so the last non-empty location list survives
            // a response without locations.
            set
            {
                if (value == null || value.Count == 0)
                {
                    return;
                }
                locations = value;
            }
        }

        /// <summary>
        /// Remembers the room name SaveLastRoom last sent, so it can skip repeat writes within one
        /// run.
        /// </summary>
        protected static string _lastSavedRoom = null;
        static PlayFabUserInfoCtrl Instance;
        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Returns 0 for a null or empty name and for a currency not yet in the cache, so callers
        /// cannot tell a missing currency from a zero balance.
        /// </summary>
        public static int GetCurrency(string currencyName)
        {
            if (!string.IsNullOrEmpty(currencyName) && userCurrencyBalances.ContainsKey(currencyName))
            {
                return userCurrencyBalances[currencyName];
            }
            return 0;
        }

        /// <summary>
        /// Example: with a balance of 50, an amount of 40 gives true and an amount of 60 gives
        /// false.
        /// </summary>
        public static bool ValidateCurrency(string currencyName, int currencyAmount)
        {
            return GetCurrency(currencyName) >= currencyAmount;
        }

        /// <summary>
        /// A positive result is the shortfall and a negative one is the surplus. For example, an
        /// amount of 120 against a balance of 100 gives 20.
        /// </summary>
        public static int GetCurrencyMistmatch(string currencyName, int currencyAmount)
        {
            return currencyAmount - GetCurrency(currencyName);
        }

        /// <summary>
        /// updateReadOnlyData refreshes data and level. updateCurrency refreshes balances and also
        /// the profile. The callback runs only after the level-purchase step that follows a
        /// successful fetch, or with false on a request error.
        /// </summary>
        public static void UpdateUserInfo(System.Action<bool> callBack = null, bool updateCurrency = true, bool updateReadOnlyData = true)
        {
            // The profile is tied to the currency flag, so asking for currency without the profile
            // is not possible here.
            var updateProfileInfo = updateCurrency;
            System.Action<GetPlayerCombinedInfoResult> onSuccess = (result) =>
            {
                // Locations go through the setter, which discards an empty list.
                if (result?.InfoResultPayload?.PlayerProfile?.Locations != null)
                {
                    Locations = result.InfoResultPayload.PlayerProfile.Locations;
                }

                if (updateReadOnlyData)
                {
                    // The level must be parsed right after the new data is stored, because
                    // BuyLevelSavely below compares this level with the EX balance.
                    _userReadOnlyData = result.InfoResultPayload.UserReadOnlyData;
                    RecalculateLevel();  // DO NOT REMOVE FROM HEAER!
                    PlayFabSeasonCtrl.UpdateSeasonStats();
                    if (onUpdateReadOnlyData != null) onUpdateReadOnlyData();
                }

                if (updateCurrency)
                {
                    // Balances are replaced before BuyLevelSavely reads the EX entry. With
                    // updateCurrency false, that check uses the previous balances.
                    userCurrencyBalances = result.InfoResultPayload.UserVirtualCurrency;
                    if (onUpdateCurrency != null) onUpdateCurrency();
                }

                if (updateProfileInfo)
                {
                    userPayload = result.InfoResultPayload.PlayerProfile;
                }


                // Runs after every successful fetch. BuyLevelSavely always passes true to this
                // handler, so profile values are reported whenever the profile was fetched.
                BuyLevelSavely((res) =>
                {
                    if (res && updateProfileInfo)
                    {
                        Metrica.UpdateProfileValues();
                    }

                    if (callBack != null) callBack(res);
                });
            };

            System.Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                if (callBack != null) callBack(false);
                // On a request error the loader is flagged as failed, and the caches keep their
                // previous contents.
                PlayFabBasicLoader.Instance.UserInfoResult = false; // user info is broken
            };


            // Each Get flag controls whether that section appears in InfoResultPayload. The
            // success handler reads only the sections it requested.
            PlayFab.ClientModels.GetPlayerCombinedInfoRequest reqest = new GetPlayerCombinedInfoRequest();
            reqest.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
            reqest.InfoRequestParameters.GetUserVirtualCurrency = updateCurrency;
            reqest.InfoRequestParameters.GetUserReadOnlyData = updateReadOnlyData;
            reqest.InfoRequestParameters.GetPlayerProfile = updateProfileInfo;
            reqest.PlayFabId = PlayFabCtrl.PlayFabId;

            // ShowLocations is required for PlayerProfile.Locations to be filled, and the
            // Locations setter depends on it.
            var profileConstraints = new PlayerProfileViewConstraints
            {
                ShowLocations = true,
            };

            reqest.InfoRequestParameters.ProfileConstraints = profileConstraints;

            PlayFabClientAPI.GetPlayerCombinedInfo(reqest, onSuccess, onError);
        }

        /// <summary>
        /// Adds value to an existing balance, so a negative value spends. An unknown currency type
        /// is not added to the cache, but onUpdateCurrency still fires.
        /// </summary>
        public static void UpdateCurrency(string type, int value)
        {
            if (userCurrencyBalances.ContainsKey(type))
            {
                userCurrencyBalances[type] = userCurrencyBalances[type] + value;
            }
            if (onUpdateCurrency != null) onUpdateCurrency();
        }

        /// <summary>
        /// Runs the "checkLevelSystem" cloud script and then calls UpdateUserInfo(callBack) in
        /// every outcome: success, unparsable result or request error. The callback therefore
        /// always reports the state of that refresh.
        /// </summary>
        public static void CheckLevelSystem(System.Action<bool> callBack = null)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "checkLevelSystem",
                FunctionParameter = new { },
            };

            System.Action<ExecuteCloudScriptResult> onSuccess = (result) =>
            {
                try
                {
                    JsonObject jsonResult = result.FunctionResult as JsonObject;
                    string status = jsonResult["status"] as string;
                    UpdateUserInfo(callBack);
                }
                catch (System.Exception e)
                {
                    UpdateUserInfo(callBack);
                    Debug.LogErrorPlayFab("checkLevelSystem parse: " + result.FunctionResult + " || " + e);
                }
            };

            System.Action<PlayFabError> onError = (error) =>
            {
                // The refresh starts before the error is reported, so a failed script still leaves
                // the caches updated.
                UpdateUserInfo(callBack);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError);
        }

        /// <summary>
        /// Returns Levels[toLevel], the value BuyLevelSavely compares with the EX balance for that
        /// level. Returns -1 when toLevel is past the last entry.
        /// </summary>
        public static int LevelPointsToLevel(int toLevel)
        {
            if (toLevel >= LevelingSystem.Levels.Count)
            {
                return -1;
            }

            return LevelingSystem.Levels[toLevel];
        }

        static int levelPoints
        {
            get
            {
                return userCurrencyBalances.ContainsKey("EX") ? userCurrencyBalances["EX"] : 0;
            }
        }

        /// <summary>
        /// Threshold for the level after the current one, or -1 when the current level is already
        /// the last index.
        /// </summary>
        public static int nextLevelPoints
        {
            get
            {
                if (level + 1 >= LevelingSystem.Levels.Count)
                {
                    return -1;
                }
                return LevelingSystem.Levels[level + 1];
            }
        }

        /// <summary>
        /// Clamps level into the table, then sums the entries below it. Example: Levels {0,100,200}
        /// and level 2 give 0+100 = 100, and level 9 is clamped to 2 and gives the same.
        /// </summary>
        static int pointsToLevel(int level)
        {
            level = Mathf.Clamp(level, 0, LevelingSystem.Levels.Count - 1);

            int pointsCount = 0; ;
            for (int i = 0; i < level; ++i)
            {
                pointsCount += LevelingSystem.Levels[i];
            }
            return pointsCount;
        }

        /// <summary>
        /// Reads the "EX" balance and returns 0 before currencies are loaded.
        /// </summary>
        public static int currentLevelPoints
        {
            get
            {
                return GetCurrency("EX");
            }
        }

        public static int currentLevel
        {
            get
            {
                return level;
            }
        }

        /// <summary>
        /// The highest valid level index, one less than the number of entries in Levels.
        /// </summary>
        public static int maxLevel
        {
            get
            {
                return LevelingSystem.Levels.Count - 1;
            }
        }

        /// <summary>
        /// Zero-based level index, set only by RecalculateLevel and by a successful "buyLevels"
        /// response.
        /// </summary>
        static int level;
        /// <summary>
        /// Asks the server to buy levels only when the EX balance covers the next level's
        /// threshold. In every path it sets UserInfoResult to true and passes true to callBack,
        /// whatever outcome it is handed.
        /// </summary>
        public static void BuyLevelSavely(System.Action<bool> callBack = null)
        {

            System.Action<bool> resultAndCallback = (res) =>
            {
                PlayFabBasicLoader.Instance.UserInfoResult = true;
                if (callBack != null) callBack(true);
            };

            // The max-level test runs first, so LevelPointsToLevel never returns -1 here. Example:
            // level 3, Levels[4] = 500 and EX 420 means no request is sent.
            if (currentLevel >= maxLevel || currentLevelPoints < LevelPointsToLevel(currentLevel + 1))
            {
                resultAndCallback(true);
                return;
            }

            // Captured before the request so the level-up log can show the range the level moved
            // across.
            int oldLevel = level;
            PlayFab.ClientModels.ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "buyLevels",
            };

            System.Action<ExecuteCloudScriptResult> onSuccess = (result) =>
            {
                try
                {
                    // A script error is only logged, and the result is still parsed below.
                    if (result.Error != null)
                    {
                        Debug.LogErrorPlayFab("HAH " + result.Error.StackTrace);
                    }
                    JsonObject jsonResult = result.FunctionResult as JsonObject;
                    string status = jsonResult["status"] as string;

                    // A status other than OK is logged and then reported through the callback.
                    if (status == "OK")
                    {
                        // The server's Level and Balance overwrite the local level and EX entry.
                        // This avoids redoing the purchase math on the client, and the level may
                        // move by more than one.
                        level = System.Convert.ToInt32(System.Convert.ToInt32(jsonResult["Level"]));
                        userCurrencyBalances["EX"] = System.Convert.ToInt32(System.Convert.ToInt32(jsonResult["Balance"]));
                        resultAndCallback(true);
                        // Both logging calls add one to the stored index. For example, moving from
                        // 2 to 4 logs 3 and 5.
                        StatisticCtrl.LogPlayerLevel(oldLevel + 1, level + 1);
                        Metrica.ReportEventLevelUp(level + 1);
                    }
                    else
                    {
                        Debug.LogErrorPlayFab("PlayFabGetRevard: " + result.FunctionResult);
                        resultAndCallback(false);
                    }
                }
                catch (System.Exception e)
                {
                    // A missing or non-object FunctionResult, or a missing "status" key, lands
                    // here.
                    Debug.LogErrorPlayFab("PlayFabGetRevard parse: " + result.Error + " || " + e);
                    resultAndCallback(false);
                }
            };

            System.Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                resultAndCallback(false);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError);
        }

        static void RecalculateLevel()
        {
            // Without the key the level defaults to 0. A non-numeric value makes int.Parse throw
            // inside the UpdateUserInfo success handler.
            if (_userReadOnlyData.ContainsKey(READ_ONLY_DATA_CODE_LEVEL))
            {
                level = int.Parse(_userReadOnlyData[READ_ONLY_DATA_CODE_LEVEL].Value);
            }
            else
            {
                level = 0;
            }
        }

        /// <summary>
        /// If the player is not logged in, the callback gets false immediately and no request is
        /// sent. Otherwise the entries in dict are written with Private permission.
        /// </summary>
        public static void SavePrivateData(Dictionary<string, string> dict, System.Action<bool> callBack)
        {
            if (!PlayFabCtrl.IsLogged)
            {
                if (callBack != null)
                {
                    callBack(false);
                }
                return;
            }

            System.Action<UpdateUserDataResult> onSuccess = (result) =>
            {
                if (callBack != null)
                {
                    callBack(true);
                }
            };

            System.Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                if (callBack != null)
                {
                    callBack(false);
                }
            };

            PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest() { Data = dict, Permission = UserDataPermission.Private },
                onSuccess, onError);
        }

        /// <summary>
        /// Calls the callback first, then replaces the loader's dictionary with the result and
        /// raises onUpdatePrivateData. On error the loader's dictionary becomes null, so
        /// GetLastRoom returns an empty string until the next load.
        /// </summary>
        public static void LoadPrivateData(List<string> keys, LoadPrivateDataCallBack callBack = null)
        {
            System.Action<GetUserDataResult> onSuccess = (result) =>
            {
                var dict = result.Data;

                if (callBack != null)
                {
                    callBack(true, dict);
                }

                PlayFabBasicLoader.Instance.UserDataResult = true;
                PlayFabBasicLoader.Instance.userDataDictionary = dict;
                if (onUpdatePrivateData != null) onUpdatePrivateData();
            };

            System.Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                if (callBack != null)
                {
                    callBack(false, null);
                }

                PlayFabBasicLoader.Instance.UserDataResult = false;
                PlayFabBasicLoader.Instance.userDataDictionary = null;
                if (onUpdatePrivateData != null) onUpdatePrivateData();
            };

            PlayFabClientAPI.GetUserData(new GetUserDataRequest() { Keys = keys },
                onSuccess, onError);
        }

        /// <summary>
        /// Unlike LoadPrivateData, this merges the fetched keys into the loader's dictionary
        /// instead of replacing it. It creates the dictionary if it is missing.
        /// </summary>
        public static void UpdatePrivateDataKeys(List<string> keys, LoadPrivateDataCallBack callBack)
        {
            System.Action<GetUserDataResult> onSuccess = (result) =>
            {
                var dict = result.Data;
                if (callBack != null)
                {
                    callBack(true, dict);
                }

                if (PlayFabBasicLoader.Instance.userDataDictionary == null)
                {
                    PlayFabBasicLoader.Instance.userDataDictionary = new Dictionary<string, UserDataRecord>();
                }

                // Existing keys are overwritten and new keys are added, so entries not in this
                // response are kept.
                foreach (var data in dict)
                {
                    if (!PlayFabBasicLoader.Instance.userDataDictionary.ContainsKey(data.Key))
                    {
                        PlayFabBasicLoader.Instance.userDataDictionary.Add(data.Key, data.Value);
                    }
                    else
                    {
                        PlayFabBasicLoader.Instance.userDataDictionary[data.Key] = data.Value;
                    }
                }
                if (onUpdatePrivateData != null) onUpdatePrivateData();
            };

            // On error the loader's dictionary is left untouched and onUpdatePrivateData does not
            // fire.
            System.Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                if (callBack != null)
                {
                    callBack(false, null);
                }

            };

            PlayFabClientAPI.GetUserData(new GetUserDataRequest() { Keys = keys },
                onSuccess, onError);
        }

        /// <summary>
        /// Reads the cached "ReconnectId" record and returns an empty string when nothing has been
        /// loaded or the key is absent.
        /// </summary>
        public static string GetLastRoom()
        {
            if (PlayFabBasicLoader.Instance.userDataDictionary == null)
            {
                Debug.LogErrorPlayFab("PlayFabBasicLoader.Instance.userDataDictionary == null. Normal?");
                return string.Empty;
            }

            if (!PlayFabBasicLoader.Instance.userDataDictionary.ContainsKey("ReconnectId"))
            {
                return string.Empty;
            }
            Debug.LogPlayFab("Find last room:  " + PlayFabBasicLoader.Instance.userDataDictionary["ReconnectId"].Value);
            return PlayFabBasicLoader.Instance.userDataDictionary["ReconnectId"].Value;
        }

        /// <summary>
        /// The save is sent without a callback. The local cache is patched only if it already holds
        /// "ReconnectId", so a first-time ID shows in GetLastRoom only after private data is loaded
        /// again.
        /// </summary>
        public static void SetLastRoom(string lobbyId)
        {
            Debug.LogPlayFab("Set last room id");
            var dict = new Dictionary<string, string>()
            {
                ["ReconnectId"] = lobbyId
            };

            SavePrivateData(dict, null);

            if (PlayFabBasicLoader.Instance.userDataDictionary != null && PlayFabBasicLoader.Instance.userDataDictionary.ContainsKey("ReconnectId"))
            {
                PlayFabBasicLoader.Instance.userDataDictionary["ReconnectId"].Value = lobbyId;
            }
        }

        /// <summary>
        /// Skips the write when roomName matches the last name sent in this run. _lastSavedRoom is
        /// updated even when the save is refused or fails.
        /// </summary>
        public static void SaveLastRoom(string roomName)
        {
            if (_lastSavedRoom == null || _lastSavedRoom != roomName)
            {
                var dict = new Dictionary<string, string>();
                dict["LastRoom"] = roomName;
                SavePrivateData(dict, null);
            }
            _lastSavedRoom = roomName;
        }
        #region

        /// <summary>
        /// Returns 0 for a name never loaded. The cast unboxes the int stored by UpdateStatistics.
        /// </summary>
        public static int GetStatistic(string name)
        {
            if (statistics.ContainsKey(name))
            {
                return (int)statistics[name];
            }
            return 0;
        }

        public static int MAX_RANK_FULL = 25001;

        /// <summary>
        /// The initial -1 reads as 0 until statistics have loaded a rank.
        /// </summary>
        public static int rank
        {
            get
            {
                return _myRank > 0 ? _myRank : 0;
            }
        }

        protected static void SetRank(int newRank)
        {
            _myRank = newRank;
        }

        public const string STAT_CODE_RANK = "rank";
        public static string STAT_CODE_MATCH_COUNT = "matchCount";
        public static string STAT_CODE_MATCH_WINS = "matchWins";
        public static string STAT_CODE_MMR = "mmrRating";

        /// <summary>
        /// Default MMR written before each statistics load, kept when the server returns no
        /// "mmrRating" value.
        /// </summary>
        public static int INITIAL_MMR = 1500;

        /// <summary>
        /// Statistic name to boxed int value, with rank held separately in _myRank.
        /// </summary>
        static Hashtable statistics = new Hashtable();

        private static int _myRank = -1;

        /// <summary>
        /// The settings are stored as a JSON string under the private "Settings" key, and the write
        /// ignores the result.
        /// </summary>
        public static void SavePlayerSettings(UserSettingsData settings)
        {
            string data = PlayFabSimpleJson.SerializeObject(settings);
            var entity = new Dictionary<string, string>() { { "Settings", data } };
            SavePrivateData(entity, null);
        }

        /// <summary>
        /// Requests the four tracked statistics and resets the count, wins and MMR defaults before
        /// applying server values. Statistics the player has never had therefore read as 0, 0 and
        /// INITIAL_MMR rather than stale values.
        /// </summary>
        public static void UpdateStatistics()
        {
            System.Action<GetPlayerStatisticsResult> onSuccess = (result) =>
            {
                var hasRank = false;
                statistics[STAT_CODE_MATCH_COUNT] = 0;
                statistics[STAT_CODE_MATCH_WINS] = 0;
                statistics[STAT_CODE_MMR] = INITIAL_MMR;

                foreach (var stat in result.Statistics)
                {
                    // Rank goes into _myRank instead of the table, and GetStatistic does not
                    // return it.
                    if (stat.StatisticName == STAT_CODE_RANK)
                    {
                        SetRank(stat.Value);
                        hasRank = true;
                    }
                    else
                    {
                        if (stat.StatisticName == STAT_CODE_MATCH_COUNT)
                        {
                            Metrica.DropBattleCount();
                        }
                        statistics[stat.StatisticName] = stat.Value;
                    }
                }

                // A missing rank statistic sets the rank to 0.
                if (!hasRank)
                {
                    PlayFabUserInfoCtrl.SetRank(0);
                }
                if (OnUpdateStatistics != null) OnUpdateStatistics();
            };

            // A failed request leaves rank and statistics unchanged and does not raise
            // OnUpdateStatistics.
            System.Action<PlayFabError> onError = (error) => { PlayFabErrorCtrl.onError(error); };
            List<string> statisticsNames = new List<string>();
            statisticsNames.Add(STAT_CODE_RANK);
            statisticsNames.Add(STAT_CODE_MATCH_COUNT);
            statisticsNames.Add(STAT_CODE_MATCH_WINS);
            statisticsNames.Add(STAT_CODE_MMR);
            PlayFabClientAPI.GetPlayerStatistics(new GetPlayerStatisticsRequest() { StatisticNames = statisticsNames },
                onSuccess, onError);
        }
        /// <summary>
        /// A null playFabId is passed through as is. If callBack itself throws while handling the
        /// success call, the catch calls it a second time with false and null.
        /// </summary>
        public static void GetLeaderboardAroundPlayer(string statisticName, int count, OnGetLeaderboardCallBack callBack, string playFabId = null)
        {
            var request = new GetLeaderboardAroundPlayerRequest()
            {
                PlayFabId = playFabId,
                StatisticName = statisticName,
                MaxResultsCount = count
            };

            System.Action<GetLeaderboardAroundPlayerResult> onSuccess = (result) =>
            {
                try
                {
                    callBack(true, result.Leaderboard);
                }
                catch (System.Exception e)
                {
                    callBack(false, null);
                    Debug.LogErrorPlayFab("GetPlayerRatingPosition: " + e);
                }
            };

            System.Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack(false, null);
            };

            PlayFabClientAPI.GetLeaderboardAroundPlayer(request, onSuccess, onError);
        }

        /// <summary>
        /// startPosition and count go straight into the request, and the catch around callBack
        /// behaves as in GetLeaderboardAroundPlayer.
        /// </summary>
        public static void GetLeaderboardPosition(string statisticName, int startPosition, int count, OnGetLeaderboardCallBack callBack)
        {
            PlayFab.ClientModels.GetLeaderboardRequest request = new GetLeaderboardRequest()
            {
                StatisticName = statisticName,
                StartPosition = startPosition,
                MaxResultsCount = count,
            };

            System.Action<GetLeaderboardResult> onSuccess = (result) =>
            {
                try
                {
                    callBack(true, result.Leaderboard);
                }
                catch (System.Exception e)
                {
                    callBack(false, null);
                    Debug.LogErrorPlayFab("GetLeaderboardPosition: " + e);
                }
            };

            System.Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack(false, null);
            };

            PlayFabClientAPI.GetLeaderboard(request, onSuccess, onError);
        }

        /// <summary>
        /// Same flow as GetLeaderboardAroundPlayer, but uses the friends leaderboard request.
        /// </summary>
        public static void GetFriendLeaderboardAroundPlayer(string statisticName, int count, OnGetLeaderboardCallBack callBack, string playFabId = null)
        {
            var request = new GetFriendLeaderboardAroundPlayerRequest()
            {
                PlayFabId = playFabId,
                StatisticName = statisticName,
                MaxResultsCount = count
            };

            System.Action<GetFriendLeaderboardAroundPlayerResult> onSuccess = (result) =>
            {
                try
                {
                    callBack(true, result.Leaderboard);
                }
                catch (System.Exception e)
                {
                    callBack(false, null);
                    Debug.LogErrorPlayFab("GetFriendLeaderboardAroundPlayer: " + e);
                }
            };

            System.Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack(false, null);
            };

            PlayFabClientAPI.GetFriendLeaderboardAroundPlayer(request, onSuccess, onError);
        }

        /// <summary>
        /// Same flow as GetLeaderboardPosition, but uses the friends leaderboard request, which
        /// also returns a GetLeaderboardResult.
        /// </summary>
        public static void GetFriendLeaderboard(string statisticName, int startPosition, int count, OnGetLeaderboardCallBack callBack)
        {
            PlayFab.ClientModels.GetFriendLeaderboardRequest request = new GetFriendLeaderboardRequest()
            {
                StatisticName = statisticName,
                StartPosition = startPosition,
                MaxResultsCount = count,
            };

            System.Action<GetLeaderboardResult> onSuccess = (result) =>
            {
                try
                {
                    callBack(true, result.Leaderboard);
                }
                catch (System.Exception e)
                {
                    callBack(false, null);
                    Debug.LogErrorPlayFab("GetFriendLeaderboard: " + e);
                }
            };

            System.Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack(false, null);
            };

            PlayFabClientAPI.GetFriendLeaderboard(request, onSuccess, onError);
        }
        #endregion
    }
}
