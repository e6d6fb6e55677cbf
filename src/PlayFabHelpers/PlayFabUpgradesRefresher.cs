/*
 * Decides whether the player's upgrade data must be rebuilt on the server, calls PlayFab
 * CloudScript functions when it must, and reports the outcome through result flags on
 * PlayFabBasicLoader. RefreshUpgrades checks the read-only "ConditionsKingdom" JSON for a refresh
 * marker and calls GenerateUserUpgrades when the marker is missing. RefreshChipsUpgrades compares
 * a stored chips version with the one in title data and, when the stored one is behind, starts a
 * coroutine that recalculates characters in batches. Both methods read
 * PlayFabUserInfoCtrl.userReadOnlyData, so it has to be loaded before they are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Core;

using MyJson = PlayFab.Json.JsonWrapper;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

using SolleTia.BackEnd;


namespace PlayFabHelpers
{
    public class PlayFabUpgradesRefresher
    {

        const string UPGRADES_RESRESHESH_KEY = "UpgradesRefresh";
        const string UPGRADES_REFRESH_METHOD = "refreshUpgrade";
        const string RECALCULATE_UPGRADES_VERSION = "recalculateCharactersUpgrades";
        const string CHIPS_UPGRADES_VERSION = "ChipsUpgradesVersion";
        /// <summary>
        /// Largest number of character ids sent in one recalculate request.
        /// </summary>
        const int MAC_CHARACTERS_IN_REQUEST = 12;

        public void RefreshUpgrades()
        {
            Dictionary<string, UserDataRecord> customData = PlayFabUserInfoCtrl.userReadOnlyData;

            // With no "ConditionsKingdom" record the user counts as never refreshed and falls
            // through to the server call below.
            if (customData.ContainsKey("ConditionsKingdom"))
            {
                JsonObject conditionDictionary = MyJson.DeserializeObject<JsonObject>(customData["ConditionsKingdom"].Value);

                if (!conditionDictionary.ContainsKey(UPGRADES_RESRESHESH_KEY))
                {
                    GenerateUserUpgrades();
                    return;
                }

                // The marker means the server has already refreshed this user, so the result
                // counts as a success and upgrades are applied locally. The server path also calls
                // SetCharactersUpgrades, in both its success and error branches.
                PlayFabBasicLoader.Instance.RefreshOfUpgradesResult = true;
                PlayFabUpgradeCharacteristicsCtrl.Instance.SetCharactersUpgrades();
                return;
            }

            GenerateUserUpgrades();

        }

        public void RefreshChipsUpgrades()
        {
            Dictionary<string, UserDataRecord> customData = PlayFabUserInfoCtrl.userReadOnlyData;

            if (customData.ContainsKey("ConditionsKingdom"))
            {
                // A missing stored version counts as 0, so any positive title-data version forces
                // a regeneration.
                int currentVersion = 0;
                JsonObject conditionDictionary = MyJson.DeserializeObject<JsonObject>(customData["ConditionsKingdom"].Value);

                if (conditionDictionary.ContainsKey(CHIPS_UPGRADES_VERSION))
                {
                    currentVersion = int.Parse(conditionDictionary[CHIPS_UPGRADES_VERSION].ToString());
                }

                // The "upgrades" entry holds nested JSON that is parsed a second time. int.Parse
                // throws if "version" is not an integer.
                JsonObject titleData = MyJson.DeserializeObject<JsonObject>(PlayFabTitleDataCtrl.TitleData["upgradableItems"]);
                JsonObject upgradesData = MyJson.DeserializeObject<JsonObject>(titleData["upgrades"].ToString());

                int newVersion = int.Parse(upgradesData["version"].ToString());


                // For example, stored 3 and title 4 leads to regeneration, while 4 and 4 ends
                // here. A missing "ConditionsKingdom" record skips this check and always
                // regenerates.
                if (currentVersion >= newVersion)
                {
                    PlayFabBasicLoader.Instance.RefreshChipsUpgradesResult = true;
                    return;
                }
            }

            Core.SharedSingletons.CoroutinesController.StartSimpleCoroutine(RegenerateChipsUpgrades());

        }

        IEnumerator RegenerateChipsUpgrades()
        {
            // Ceiling division: 25 characters gives 25/12 = 2 plus 1 for the remainder, so 3
            // requests. With no characters the flag is set at once and the loop never runs.
            int maxRequestCount = PlayFabCharacterCtrl.AllCharacters.Count / MAC_CHARACTERS_IN_REQUEST + (PlayFabCharacterCtrl.AllCharacters.Count % MAC_CHARACTERS_IN_REQUEST > 0 ? 1 : 0);
            int totalRequestsCount = 0;
            if (maxRequestCount == 0)
                PlayFabBasicLoader.Instance.RefreshChipsUpgradesResult = true;

            List<string> allCharacters = new List<string>();

            for (int i = 0; i < PlayFabCharacterCtrl.AllCharacters.Count; i++)
            {
                allCharacters.Add(PlayFabCharacterCtrl.AllCharacters[i]);

                // A batch is sent when it reaches MAC_CHARACTERS_IN_REQUEST or when the last
                // character is added, so the final batch may be partial.
                if(allCharacters.Count % MAC_CHARACTERS_IN_REQUEST == 0 || PlayFabCharacterCtrl.AllCharacters.Count - 1 == i)
                {
                    // useSave is true only for the request that carries the last character.
                    // SpecificRevision pins the CloudScript revision that runs.
                    ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
                    {
                        FunctionName = RECALCULATE_UPGRADES_VERSION,
                        SpecificRevision = 782,
                        FunctionParameter = new
                        {
                            characterIds = allCharacters,
                            useSave = PlayFabCharacterCtrl.AllCharacters.Count - 1 == i
                        },
                    };

                    // Every callback shares totalRequestsCount through the closure. Errors never
                    // increment it, so the flag turns true only once every batch has reported
                    // success.
                    Action<ExecuteCloudScriptResult> scriptResultCallBack = result =>
                    {
                        totalRequestsCount++;

                        if(totalRequestsCount >= maxRequestCount)
                        {
                            PlayFabBasicLoader.Instance.RefreshChipsUpgradesResult = true;
                        }
                    };

                    Action<PlayFabError> scriptErrorCallBack = error =>
                    {
                        PlayFabErrorCtrl.onError(error);
                        PlayFabBasicLoader.Instance.RefreshChipsUpgradesResult = false;
                    };

                    PlayFabClientAPI.ExecuteCloudScript(request, scriptResultCallBack, scriptErrorCallBack);

                    // Waits 0.2 seconds of real time between requests, so a timeScale of 0 does
                    // not stall the loop.
                    yield return new WaitForSecondsRealtime(0.2f);
                    // The same list is reused to collect the next batch.
                    allCharacters.Clear();
                }


            }

        }

        void GenerateUserUpgrades()
        {
            Core.Debug.Log("Generating user upgrades");

            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = UPGRADES_REFRESH_METHOD,
            };

            Action<ExecuteCloudScriptResult> scriptResultCallBack = result =>
            {
                // A result counts as successful only if it is a JSON object that contains
                // "ResultInfo".
                var scriptResult = result.FunctionResult as JsonObject;

                if (scriptResult != null && scriptResult.ContainsKey("ResultInfo"))
                {
                    // The inventory is also flagged for a forced update after a successful
                    // refresh.
                    PlayFabBasicLoader.Instance.IsForceUpdateInventory = true;
                    PlayFabBasicLoader.Instance.RefreshOfUpgradesResult = true;

                    PlayFabUpgradeCharacteristicsCtrl.Instance.SetCharactersUpgrades();

                    return;
                }

                // Any other result is a failure, but local upgrades are still applied.
                PlayFabBasicLoader.Instance.RefreshOfUpgradesResult = false;
                PlayFabUpgradeCharacteristicsCtrl.Instance.SetCharactersUpgrades();
            };

            Action<PlayFabError> scriptErrorCallBack = error =>
            {
                PlayFabErrorCtrl.onError(error);
                PlayFabBasicLoader.Instance.RefreshOfUpgradesResult = false;
                PlayFabUpgradeCharacteristicsCtrl.Instance.SetCharactersUpgrades();
            };

            PlayFabClientAPI.ExecuteCloudScript(request, scriptResultCallBack, scriptErrorCallBack);
        }
    }
}
