/*
 * Keeps the daily reward track. The reward list is rebuilt from the DailyRewards title data JSON:
 * each entry is resolved to a catalog item and given a state from the player's read-only data,
 * which holds the last claimed index and the last claim time. Start subscribes to read-only data,
 * title data and catalog updates, and each of these rebuilds the list, so the list is only as
 * fresh as the latest of those events. Claiming goes through the getDailyReward cloud script; on
 * success the next reward time moves to the following server midnight and user info and inventory
 * are refreshed.
 */
using Core;
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public class PlayFabDailyRewardsCtrl : MonoBehaviour
    {
        public class Reward
        {
            public enum State
            {
                /// <summary>
                /// Set by UpdateRevards: Geted for claimed indices, Ready or WillBeReseted only for
                /// the entry after the last claimed one, and Closed for the rest.
                /// </summary>
                Closed = 0, Ready = 100, Geted = 200, WillBeReseted = 300
            }

            public State state;
            public bool rare;
            public CatalogItem catalogItem;
            /// <summary>
            /// Stays null unless the title data entry has an items array.
            /// </summary>
            public List<CatalogItem> dropList;
        }

        public delegate void CallBackGetDailyReward(bool result, object resultItem);

		protected const string CLOUD_SCRIPT_CODE_TYPE_GET_NEXT = "next";
		protected const string CLOUD_SCRIPT_CODE_TYPE_RESET_AND_GET_NEXT = "reset";
		protected const string TITLE_DATA_PARCE_CODE_ITEM_ID = "id";
		protected const string TITLE_DATA_PARCE_CODE_ITEM_CATALOG = "cat";
		protected const string TITLE_DATA_PARCE_CODE_ITEM_RARE = "rare";
		protected const string TITLE_DATA_PARCE_CODE_DROP_ITEMS = "items";
		protected const string CATALOG_CUSTOM_DATA_ITEMS_FOR_SHOW = "DailyRewardForShowing";

        /// <summary>
        /// Index of the last claimed day: -1 when none, and also after the final day was claimed.
        /// nextRewardTime keeps its default DateTime.MinValue until read-only data or a claim sets
        /// it, so before then a logged-in player reads as having a reward available.
        /// </summary>
        protected static int _lastGetedRewardIndex = -1;
        protected static List<Reward> _rewards = new List<Reward>();
        protected static DateTime nextRewardTime;

        public static List<Reward> Rewards
        {
            get { return _rewards; }
        }

        public static bool SomeRewardIsAvailable()
        {
            if (PlayFabCtrl.IsLogged && nextRewardTime <= PlayFabCtrl.ServerTime)
                return true;
            return false;
        }

        /// <summary>
        /// True only for a logged-in, non-premium player with at least one claimed day whose next
        /// reward time passed a full day ago. For example, if the reward opened at one midnight,
        /// the track counts as lapsing from the midnight after.
        /// </summary>
        public static bool RewardWillBeReseted()
        {
            if (PlayFabCtrl.IsLogged)
            {
                if (_lastGetedRewardIndex < 0)
                    return false;
                if (PlayFabPremiumCtrl.UserHasPremium())
                    return false;
                if (PlayFabCtrl.ServerTime >= nextRewardTime.Add(new TimeSpan(1, 0, 0, 0)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Time until the next midnight of server time, independent of nextRewardTime; at 18:30 it
        /// returns 5:30.
        /// </summary>
        public static TimeSpan GetNextRewardTimeSpan()
        {
			var currentDay = PlayFabCtrl.ServerTime;
			var tomorrowMidnight = new DateTime(currentDay.Year, currentDay.Month, currentDay.Day);
			tomorrowMidnight = tomorrowMidnight.AddDays(1);
			
            return tomorrowMidnight - currentDay;
        }

        /// <summary>
        /// reset sends type "reset" instead of "next" to the script. The callback gets (true,
        /// ItemInstance) for a Gun whose catalog custom data has DailyRewardForShowing, and (true,
        /// CatalogItem) for other such items. Any other success gives (true, null), and failure
        /// gives (false, null).
        /// </summary>
        public static void GetDailyReward(bool reset, CallBackGetDailyReward callBack)
        {
            // dayIndex ends as the last index in Geted state, or 0 when none; states Geted, Geted,
            // Ready give 1 and the metric label Day2.
            int dayIndex = 0;
            for (int i = 0; i < Rewards.Count; i++)
            {
                if (Rewards[i].state == Reward.State.Geted)
                {
                    dayIndex = i;
                }
            }

            var catalogDataParse = reset ? CLOUD_SCRIPT_CODE_TYPE_RESET_AND_GET_NEXT : CLOUD_SCRIPT_CODE_TYPE_GET_NEXT;
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "getDailyReward",
                SpecificRevision = 760,
                FunctionParameter = new { type = catalogDataParse },
            };

            Action<PlayFabError> failure = delegate(PlayFabError error)
            {
                if (callBack != null)
                    callBack(false, null);
                PlayFabErrorCtrl.onError(error);
            };

            Action<ExecuteCloudScriptResult> onSuccess =  delegate (ExecuteCloudScriptResult result)
            {
                try
                {
                    var obj = result.FunctionResult as JsonObject;
                    string status = obj["status"] as string;
                    
                    if (status == "OK")
                    {
                        string resultInstanceId = obj["ItemInstanceId"] as string;
                        string resultCatalogId = obj["GrantedItemId"] as string;
                        PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true);
                        var currentDay = PlayFabCtrl.ServerTime;
						// The next reward time is set here from server time, so
						// SomeRewardIsAvailable turns false at once.
						nextRewardTime = new DateTime(currentDay.Year, currentDay.Month, currentDay.Day);
						nextRewardTime = nextRewardTime.AddDays(1);
                        UnityEngine.Debug.Log("GetDailyReward: " + result.FunctionResult);
						
						if (callBack != null)
						{
							var catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(resultCatalogId);

							if (catalogItem != null)
							{
								Core.Metrica.Metrica.ReportEventCurrencyFrom(catalogItem, $"Day{dayIndex + 1}" , Core.Metrica.Metrica.CurrencyCategory.FREEBIE, new []{ "Freebie/Daily" });
								string customData = catalogItem.CustomData;

								if (!string.IsNullOrEmpty(customData))
								{
									JsonObject jsonResult = JsonWrapper.DeserializeObject<JsonObject>(customData);

									if (jsonResult != null &&
									    jsonResult.ContainsKey(CATALOG_CUSTOM_DATA_ITEMS_FOR_SHOW))
									{
										// A gun is returned as the granted inventory instance, so
										// the callback waits for the inventory refresh before
										// looking the instance up by id.
										if (catalogItem.ItemClass == "Gun")
										{
											Action<bool> onUpdateResult = delegate(bool resultInventory)
											{
												ItemInstance instance = PlayFabInventoryCtrl.GetItemByInstanceId(resultInstanceId);
												callBack(true, instance);
											};

											PlayFabInventoryCtrl.UpdateInventory(onUpdateResult);
										}
										else
										{
											callBack(true, catalogItem);
											PlayFabInventoryCtrl.UpdateInventory();
										}

										// Returning here skips the generic success path below, so
										// the callback fires only once.
										return;
									}
								}
							}
						}

						// Also reached when the granted item is not in the catalog or lacks the
						// showing flag.
						if (callBack != null)
							callBack(true, null);
						PlayFabInventoryCtrl.UpdateInventory();
						
                        return;
                    }
                    else
                    {
                        if (callBack != null)
                            callBack(false, null);
                        UnityEngine.Debug.LogError("GetDailyRewardResult: " + result.FunctionResult);
                    }
                }
                catch (Exception e)
                {
                    // Any parse error, such as a FunctionResult that is not an object, ends here
                    // as (false, null) plus a log.
                    if (callBack != null)
                        callBack(false, null);
                    UnityEngine.Debug.LogError("Finish parse: " + result.FunctionResult + " || " + e);
                }
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, failure);
        }


        private void Start()
        {
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            PlayFabTitleDataCtrl.onTitleDataUpdated += OnTitleUpdate;
            PlayFabCatalogsCtrl.onUpdateCatalog += OnUpdateCatalog;
        }

        private void Update()
        {
        }

        /// <summary>
        /// Rebuilds _rewards from scratch, and does nothing when the DailyRewards title entry is
        /// absent.
        /// </summary>
        protected void UpdateRevards()
        {
            if (PlayFabTitleDataCtrl.TitleData == null || !PlayFabTitleDataCtrl.TitleData.ContainsKey("DailyRewards"))
                return;

            var dailyRewardsArray =
                JsonWrapper.DeserializeObject<List<JsonObject>>(PlayFabTitleDataCtrl.TitleData["DailyRewards"]);
            _lastGetedRewardIndex = -1;
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("dailyRevardIndex"))
            {
                // A value that fails to parse sets the index to 0, not -1, because TryParse writes
                // zero on failure.
                int.TryParse(PlayFabUserInfoCtrl.userReadOnlyData["dailyRevardIndex"].Value, out _lastGetedRewardIndex);
            }

            // After the last entry is claimed, the track starts over; with 7 entries, a stored
            // index of 6 becomes -1.
            if (_lastGetedRewardIndex >= dailyRewardsArray.Count - 1)
            {
                _lastGetedRewardIndex = -1;
            }

            _rewards.Clear();
            for (int i = 0; i < dailyRewardsArray.Count; i++)
            {
                var jsonObject = dailyRewardsArray[i];
                // Entries skipped here, or for unknown catalog items, still take up their position
                // i, so states follow title data positions and Rewards can be shorter than the
                // title array.
                if (!jsonObject.ContainsKey(TITLE_DATA_PARCE_CODE_ITEM_ID) ||
                    !jsonObject.ContainsKey(TITLE_DATA_PARCE_CODE_ITEM_CATALOG))
                    continue;
                var item = PlayFabCatalogsCtrl.GetCatalogItem(jsonObject[TITLE_DATA_PARCE_CODE_ITEM_CATALOG] as string, jsonObject[TITLE_DATA_PARCE_CODE_ITEM_ID] as string);
                if (item == null)
                    continue;
                var reward = new Reward();
                reward.catalogItem = item;
                if (i <= _lastGetedRewardIndex)
                    reward.state = Reward.State.Geted;
                else
                {
                    reward.state = Reward.State.Closed;
                    // Only the entry right after the last claimed one can open, and the first day
                    // is never shown as WillBeReseted.
                    if (i == _lastGetedRewardIndex + 1 && SomeRewardIsAvailable())
                    {
                        if (RewardWillBeReseted() && i > 0)
                            reward.state = Reward.State.WillBeReseted;
                        else
                            reward.state = Reward.State.Ready;
                    }
                }

                // Only the presence of the key counts; its value is ignored.
                if (jsonObject.ContainsKey(TITLE_DATA_PARCE_CODE_ITEM_RARE))
                {
                    reward.rare = true;
                }

                if (jsonObject.ContainsKey(TITLE_DATA_PARCE_CODE_DROP_ITEMS))
                {
                    try
                    {
                        reward.dropList = new List<PlayFab.ClientModels.CatalogItem>();
                        var dropItemsArray = jsonObject[TITLE_DATA_PARCE_CODE_DROP_ITEMS] as JsonArray;
                        for (int j = 0; j < dropItemsArray.Count; j++)
                        {
                            var dropJsonObject = dropItemsArray[j] as JsonObject;
                            if (!dropJsonObject.ContainsKey(TITLE_DATA_PARCE_CODE_ITEM_ID) ||
                                !dropJsonObject.ContainsKey(TITLE_DATA_PARCE_CODE_ITEM_CATALOG))
                                continue;
                            var dropItem = PlayFabCatalogsCtrl.GetCatalogItem(dropJsonObject[TITLE_DATA_PARCE_CODE_ITEM_CATALOG] as string, dropJsonObject[TITLE_DATA_PARCE_CODE_ITEM_ID] as string);
                            if (dropItem == null)
                                continue;
                            reward.dropList.Add(dropItem);
                        }
                    }
                    catch (Exception e)
                    {
                        // A malformed drop list is logged, and the reward is still added with
                        // whatever drops were read before the error.
                        UnityEngine.Debug.LogError(e);
                    }
                }


                _rewards.Add(reward);
            }
        }

        protected void OnUpdateReadOnlyData()
        {
            // Without a stored claim time, the next reward opens at today's server midnight, which
            // has already passed, and the method returns without scheduling a notification or
            // rebuilding.
            if (!PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("dailyRevard"))
            {
                var currentDay = PlayFabCtrl.ServerTime;
                nextRewardTime = new DateTime(currentDay.Year, currentDay.Month, currentDay.Day);
                return;
            }
            // The stored value is Java epoch milliseconds; one day is added and the time cut to
            // midnight, so a claim at 15:00 opens the next reward at the first midnight after it.
            var lastRewardTime = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(PlayFabUserInfoCtrl.userReadOnlyData["dailyRevard"].Value).Add(new TimeSpan(1,0,0,0));
            nextRewardTime = new DateTime(lastRewardTime.Year, lastRewardTime.Month, lastRewardTime.Day);
            // The notification delay is the time to the next server midnight, not to
            // nextRewardTime.
            NotificationsHandler.Instance.ScheduleDailyRewardNotification(GetNextRewardTimeSpan());
            UpdateRevards();
        }

        protected void OnTitleUpdate()
        {
            UpdateRevards();
        }

        protected void OnUpdateCatalog(string catalogName)
        {
            // Updates to other catalogs are ignored.
            if (catalogName != "chests")
                return;
            UpdateRevards();
        }
    }
}
