/*
 * Holds the player's season stats and reads the season schedule from the "SeasonsData" title data
 * entry. UpdateSeasonStats parses the player's read-only "SeasonStats" record.
 * CheckPlayerSeasonState and GetCurrentSeasonIndex compare server time with each season's start
 * and end, given in milliseconds since the Unix epoch. ClaimSeasonRewards calls a cloud script,
 * saves a summary to PlayerPrefs and resets the stats. Each lookup deserializes SeasonsData again.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using static Core.Client;
using UI;
using UnityEngine;
using Debug = Core.Debug;

namespace SolleTia.BackEnd
{
    public static class PlayFabSeasonCtrl
    {
        public static bool PlayerSeasonDataFetched { get; private set; }
        /// <summary>
        /// Starts at -1, but OnLogOut and UpdateSeasonStats reset it to 0.
        /// </summary>
        public static int SeasonMaxRankAchieved { get; private set; } = -1;
        /// <summary>
        /// -1 means the player's last season is unknown; CheckPlayerSeasonState then returns false.
        /// </summary>
        public static int LastPlayerSeasonId { get; private set; }
        public static int SeasonRankedMatchPlayed { get; private set; }

        public static string SeasonRewardsPlayerPrefsKey()
        {
            // Adding the PlayFab id keeps the saved reward summaries of different accounts on one
            // device apart.
            return "SeasonRewardsInfo" + PlayFabCtrl.PlayFabId;
        }

        public static void OnLogOut()
        {
            PlayerSeasonDataFetched = false;
            SeasonMaxRankAchieved = 0;
            SeasonRankedMatchPlayed = 0;
            LastPlayerSeasonId = -1;
        }

        public static void UpdateSeasonStats()
        {
            // Resetting first means a missing record or a failed parse leaves the defaults, with
            // PlayerSeasonDataFetched false.
            PlayerSeasonDataFetched = false;
            SeasonRankedMatchPlayed = 0;
            SeasonMaxRankAchieved = 0;
            LastPlayerSeasonId = -1;
            
            if (!PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("SeasonStats"))
            {
                return;
            }

            try
            {
                UserDataRecord seasonStats = PlayFabUserInfoCtrl.userReadOnlyData["SeasonStats"];
                JsonObject jsonInfo = JsonWrapper.DeserializeObject<JsonObject>(seasonStats.Value);
                // All three keys are required; if one fails, values assigned before it stay, and
                // PlayerSeasonDataFetched stays false.
                SeasonRankedMatchPlayed = Convert.ToInt32(jsonInfo["rankedGamesCount"]);
                SeasonMaxRankAchieved = Convert.ToInt32(jsonInfo["maxRank"]);
                LastPlayerSeasonId = Convert.ToInt32(jsonInfo["seasonIndex"]);
                PlayerSeasonDataFetched = true;
            }
            catch (Exception e)
            {
                Debug.LogErrorPlayFab($"UpdateSeasonStats Errror! {e}");
            }
        }

        /// <summary>
        /// Проверяем, не началии ли новый сезон
        /// </summary>
        /// <returns></returns>
        public static bool CheckPlayerSeasonState()
        {
            // Seasons are checked in list order, and the first active season decides: true if its
            // id differs from the player's. Otherwise it is true when the player's own season has
            // ended. Example: the player was in season 2 and the list holds 2 (ended) and then 3
            // (active); the loop reaches 2 first and returns true.
            if (LastPlayerSeasonId != -1 && PlayFabCtrl.IsLogged && PlayFabTitleDataCtrl.TitleData.ContainsKey("SeasonsData"))
            {
                List<JsonObject> seasons = JsonWrapper.DeserializeObject<List<JsonObject>>(PlayFabTitleDataCtrl.TitleData["SeasonsData"]);
                for (int i = 0; i < seasons.Count; i++)
                {
                    JsonObject season = seasons[i];
                    int seasonId = Convert.ToInt32(season["id"]);
                    // Each date is the Unix epoch plus the stored milliseconds; it is compared
                    // directly with ServerTime.
                    var startDate = new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(Convert.ToDouble(season["startDate"]));
                    var finishDate = new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(Convert.ToDouble(season["endDate"]));
                    DateTime serverTime = PlayFabCtrl.ServerTime;
                    
                    if (startDate <= serverTime && serverTime < finishDate)
                    {
                        return LastPlayerSeasonId != seasonId;
                    }
                    else if (seasonId == LastPlayerSeasonId && serverTime > finishDate)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Получить текущий сезон.
        /// Будет  возвращать последний сезон если актуальный не начался по данным сервера
        /// </summary>
        /// <returns>примечание: выдает null если ТитлДата пустая или нет сезонов;</returns>
        public static int? GetCurrentSeasonIndex()
        {
            // Returns the id of the first active season, or else the id of the last entry; an
            // empty list, being logged out or having no SeasonsData returns null.
            if (PlayFabCtrl.IsLogged && PlayFabTitleDataCtrl.TitleData.ContainsKey("SeasonsData"))
            {
                List<JsonObject> seasons = JsonWrapper.DeserializeObject<List<JsonObject>>(PlayFabTitleDataCtrl.TitleData["SeasonsData"]);
                for (int i = 0; i < seasons.Count; i++)
                {
                    JsonObject season = seasons[i];
                    int seasonId = Convert.ToInt32(season["id"]);
                    var startDate = new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(Convert.ToDouble(season["startDate"]));
                    var finishDate = new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(Convert.ToDouble(season["endDate"]));
                    DateTime serverTime = PlayFabCtrl.ServerTime;
                    
                    if (startDate <= serverTime && serverTime < finishDate)
                    {
                        return seasonId;
                    }
                    
                    if (i == seasons.Count - 1)
                    {
                        return seasonId;
                    }
                }
                    
            }
                
            return null;
        }

        public static DateTime CurrentSeasonStartDate()
        {
            return CurrentSeasonDate("startDate");
        }

        public static DateTime CurrentSeasonEndDate()
        {
            return CurrentSeasonDate("endDate");
        }

        private static DateTime CurrentSeasonDate(string dateType)
        {
            int? currentSeasonIndex = GetCurrentSeasonIndex();
            if (currentSeasonIndex != null && PlayFabTitleDataCtrl.TitleData.ContainsKey("SeasonsData"))
            {
                List<JsonObject> seasons = JsonWrapper.DeserializeObject<List<JsonObject>>(PlayFabTitleDataCtrl.TitleData["SeasonsData"]);
                // The season id from GetCurrentSeasonIndex is used as the list position, so
                // seasons[id] is read. Example: id 2 reads the third entry, and an id of 2 with
                // two entries returns DateTime.MinValue.
                if (seasons.Count > currentSeasonIndex.Value)
                    return new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(Convert.ToDouble(seasons[currentSeasonIndex.Value][dateType]));
            }
            return DateTime.MinValue;
        }

        public static void ClaimSeasonRewards(PlayFabCtrl.CallbackSeasonRewards callBack = null)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = "claimSeasonRewards";
            // The cloud script takes no parameters.
            request.FunctionParameter = new
            {
            };

            Action<ExecuteCloudScriptResult> onSuccess = result =>
                {
                    try
                    {
                        // Expects a JsonObject whose "currentSeason" and "grantedItems" are
                        // strings, with "grantedItems" a JSON-encoded list. A failed cast or parse
                        // ends in the catch, which reports failure.
                        JsonObject jsonResult = result.FunctionResult as JsonObject;
                        string status = jsonResult["status"] as string;
                        if (status == "SEASON_REWARDS_GRANTED")
                        {
                            LastPlayerSeasonId = Convert.ToInt32(jsonResult["currentSeason"] as string);
                            SeasonMaxRankAchieved = 0;
                            SeasonRankedMatchPlayed = 0;

                            List<string> grantedItems = JsonWrapper.DeserializeObject<List<string>>(jsonResult["grantedItems"] as string);
                            string lastSeasonInfoString = JsonWrapper.SerializeObject(new Dictionary<string, string>
                            {
                                ["finishedSeasonIndex"] = jsonResult["finishedSeasonIndex"].ToString(),
                                ["maxRankAchieved"] = jsonResult["maxRankAchieved"].ToString(),
                                ["grantedItems"] = jsonResult["grantedItems"] as string,
                            });

                            // The summary of the finished season is saved under the per-player
                            // key, so it can be read later.
                            PlayerPrefs.SetString(SeasonRewardsPlayerPrefsKey(), lastSeasonInfoString);

                            callBack?.Invoke(true, null, grantedItems);
                            PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());
                            
                            // Statistics are refreshed after the callback, because the reward
                            // changes the player's stats on the server.
                            PlayFabUserInfoCtrl.UpdateStatistics();
                        }
                        else
                        {
                            callBack?.Invoke(false, null, null);
                            Debug.LogErrorPlayFab(result.FunctionResult);
                        }
                    }
                    catch (Exception e)
                    {
                        callBack?.Invoke(false, null, null);
                        Debug.LogErrorPlayFab($"getCurrentSeasonInfo parse: {result.FunctionResult} || {e}");
                    }
                };

            Action<PlayFabError> resque;
            resque = error =>
            {
                // On a transport or API error the callback gets false before the shared error
                // handler runs.
                callBack?.Invoke(false, null, null);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript (
                request,
                onSuccess,
                resque
            );
        }
    }
}
