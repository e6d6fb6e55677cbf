/*
 * Keeps the player's quest state in step with server cloud scripts. Start stores the singleton,
 * clears state, subscribes to read-only data updates and logout, and starts a polling coroutine.
 * Read-only data and the results of "requireQuests", "claimQuestReward" and "replaceQuest" all go
 * through ParseQuestsInfo. It keeps the previous snapshot, recomputes when the next quests are due
 * and when the last change happened, and fills ChangedQuests with progress deltas. Callers follow
 * progress through the Action events.
 */
using JetBrains.Annotations;
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using static Core.Client;
using Core.Metrica;
using static Core.SharedSingletons;
using Core.Shared.Quests;
using Quests;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public class PlayFabQuestsCtrl : MonoBehaviour
    {
        public static PlayFabQuestsCtrl Instance;

        public InGameQuestsInfo InGameQuestsInfo;
        /// <summary>
        /// Holds the snapshot that was current before the last ParseQuestsInfo; it is compared with
        /// InGameQuestsInfo to find progress changes.
        /// </summary>
        public InGameQuestsInfo LastInGameQuestsInfo;
        
        /// <summary>
        /// Maps a quest id to the absolute progress change between the last two snapshots,
        /// truncated to int; it is cleared on Reset and before each comparison.
        /// </summary>
        public Dictionary<string, int> ChangedQuests = new Dictionary<string, int>();
        
        [SerializeField] private int levelToActivateQuests = 3;
        public int LevelToActivateQuests => levelToActivateQuests;
        /// <summary>
        /// Reads from InGameQuestsInfo, so it is only valid once a snapshot exists.
        /// </summary>
        private int DelayBetweenQuests => InGameQuestsInfo.delayBetweenQuests;
        private int[] ReplaceCost => InGameQuestsInfo.replaceCost;


        /// <summary>
        /// The server time after which the coroutine may ask for quests; its default is
        /// DateTime.MinValue, so the first check passes.
        /// </summary>
        private DateTime nextQuestGivenDateTime;
        
        private DateTime lastChangeTime = new DateTime();

        public bool IsFreeChangeQuest
        {
            get
            {
                // The last change is cut to midnight, and the change is free once more than a day
                // has passed since then. Example: a change on day 1 at 10:00 becomes day 1 00:00,
                // so it is free just after day 2 00:00. The default lastChangeTime (year 1) makes
                // it free.
                var d = new DateTime(lastChangeTime.Year, lastChangeTime.Month, lastChangeTime.Day);
                return PlayFabCtrl.ServerTime.Subtract(d).TotalDays > 1;
            }
        }
        
        public Action OnQuestsGetted;
        public Action OnBeginClaimReward;
        public Action OnFinishClaimReward;
        /// <summary>
        /// Fires once with an empty currency and 0 on every successful claim, before any error
        /// check, and then once for each currency reward.
        /// </summary>
        public Action<string, int> OnReceivedReward;
            
        [UsedImplicitly]
        void Start()
        {
            Instance = this;
            // Clears any snapshot left from an earlier session before the data-update subscription
            // can deliver a new one.
            Reset();
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            
            PlayFabLoginCtrl.onLogOut += Reset;
            
            CoroutinesController.StartSimpleCoroutine(UpdateCoroutine());
        }

        private IEnumerator UpdateCoroutine()
        {
            while (true)
            {
                // Waits on unscaled real time, so 30 seconds pass even if time scale is changed.
                yield return new WaitForSecondsRealtime(30f);

                if (InGameQuestsInfo == null || StatusManager.IsInGameState())
                    continue;

                // A null quest array counts as having free slots.
                if (InGameQuestsInfo.quests != null && InGameQuestsInfo.maxQuestsCount <= InGameQuestsInfo.quests.Length)
                    continue;

                if (PlayFabCtrl.ServerTime <= nextQuestGivenDateTime)
                    continue;

                Core.Debug.LogPlayFab("Require new quests!");
                SendRequireQuests();
                // Throttles requests to at most one a minute from now; a later ParseQuestsInfo
                // replaces this with the schedule from the server.
                nextQuestGivenDateTime = PlayFabCtrl.ServerTime.AddMinutes(1);
            }
        }

        private void OnUpdateReadOnlyData()
        {
            // With no quest record, quests are requested only once the player level reaches
            // levelToActivateQuests (3 by default).
            if (PlayFabUserInfoCtrl.userReadOnlyData == null || !PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("userQuestsInfo"))
            {
                if (PlayFabUserInfoCtrl.currentLevel >= levelToActivateQuests)
                    SendRequireQuests();

                return;
            }

            ParseQuestsInfo(PlayFabUserInfoCtrl.userReadOnlyData["userQuestsInfo"].Value);
        }

        public void SendRequireQuests()
        {
            Action<ExecuteCloudScriptResult> onSuccess = result =>
            {
                if (result.Error != null)
                {
                    Debug.LogError(result.Error);
                    return;
                }

                // The cloud script result is expected to hold a "userQuestsInfo" entry with the
                // serialized quest data.
                var jsonResult = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(result.FunctionResult.ToString());


                ParseQuestsInfo(jsonResult["userQuestsInfo"].ToString());
            };

            Action<PlayFabError> resque;
            resque = delegate (PlayFabError error)
            {
                Debug.LogError(error.ErrorMessage);
            };

            PlayFabClientAPI.ExecuteCloudScript(
                new ExecuteCloudScriptRequest { FunctionName = "requireQuests", SpecificRevision = 782 },
                onSuccess,
                resque
            );
        }

        public void SendClaimReward(string questId)
        {
            // OnFinishClaimReward is raised on both the success and the error path, so each Begin
            // is paired with a Finish.
            OnBeginClaimReward?.Invoke();
            
            Action<ExecuteCloudScriptResult> onSuccess = result =>
                {
                    OnFinishClaimReward?.Invoke();
                    
                    OnReceivedReward?.Invoke(string.Empty, 0);
                    
                    if (result.Error != null)
                    {
                        Debug.LogError(result.Error);
                        return;
                    }
                   
                    var jsonResult = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(result.FunctionResult.ToString());

                    // The "info" and "reward" parts of the result are each optional.
                    if (jsonResult.ContainsKey("info"))
                    {
                        ParseQuestsInfo(jsonResult["info"].ToString());
                    }

                    if (jsonResult.ContainsKey("reward"))
                    {
                        var reward = PlayFabSimpleJson.DeserializeObject<InGameQuestReward[]>(jsonResult["reward"].ToString());

                        Metrica.ReportEventQuests(questId, "завершить");
                        foreach (var rewardItem in reward)
                        {
                            // Only currency rewards update local state here; other reward types
                            // are skipped.
                            if (rewardItem.type != "currency")
                                continue;
                            
                            PlayFabUserInfoCtrl.UpdateCurrency(rewardItem.currency, rewardItem.value);
                            OnReceivedReward?.Invoke(rewardItem.currency, rewardItem.value);
                        }
                    }
                };

            Action<PlayFabError> resque;
            resque = error =>
            {
                OnFinishClaimReward?.Invoke();
                Debug.LogError(error.ErrorMessage);
            };

            PlayFabClientAPI.ExecuteCloudScript(
                new ExecuteCloudScriptRequest
                {
                    FunctionName = "claimQuestReward",
                    FunctionParameter = new { questId = questId },
                    SpecificRevision = 782
                },
                onSuccess,
                resque
            );
        }

        private void ParseQuestsInfo(string info)
        {
            LastInGameQuestsInfo = InGameQuestsInfo;
            // The current snapshot moves into LastInGameQuestsInfo first, so
            // TryInvokeQuestProgressChanged can compare the two.
            InGameQuestsInfo = InGameQuestsInfo.Deserialize(info);

            if (InGameQuestsInfo?.lastGivenTime != null)
            {
                lastChangeTime = MathHelper.ToDateTimeFromJavaMilliseconds((long)InGameQuestsInfo.lastChange);
            }

            if (InGameQuestsInfo?.quests != null)
            {
                // Steps from midnight of the current server day by DelayBetweenQuests hours until
                // passing lastGivenTime. Example: delay 8 and last given 09:30 gives 00:00, 08:00,
                // then 16:00. If lastGivenTime is before midnight, the result is midnight.
                var date = MathHelper.ToDateTimeFromJavaMilliseconds((long)InGameQuestsInfo.lastGivenTime);
                nextQuestGivenDateTime = PlayFabCtrl.ServerTime.Date;
                while (date > nextQuestGivenDateTime)
                {
                    nextQuestGivenDateTime = nextQuestGivenDateTime.AddHours(DelayBetweenQuests);
                }

                // OnQuestsGetted fires only when the new snapshot has a quest array.
                OnQuestsGetted?.Invoke();
            }

            TryInvokeQuestProgressChanged();
        }

        private void TryInvokeQuestProgressChanged()
        {
            if (InGameQuestsInfo?.quests == null || LastInGameQuestsInfo?.quests == null)
                return;

            // Compares only when both snapshots have the same non-zero number of quests; otherwise
            // ChangedQuests keeps its previous contents.
            if (InGameQuestsInfo.quests.Length == 0 || InGameQuestsInfo.quests.Length != LastInGameQuestsInfo.quests.Length)
            {
                return;
            }

            ChangedQuests.Clear();
            
            for (int i = 0; i < InGameQuestsInfo.quests.Length; i++)
            {
                if (InGameQuestsInfo.quests[i].id != LastInGameQuestsInfo.quests[i].id)
                {
                    // An id mismatch at any index stops the comparison, leaving the entries
                    // already added for earlier indices.
                    return;
                }

                // Example: progress 3 then 5.7 gives 2.7, which is stored as 2; changes within
                // Mathf.Epsilon are skipped.
                var progressDifference = Math.Abs(QuestsHelper.CalculateQuestCurrentProgress(InGameQuestsInfo.quests[i]) -
                                          QuestsHelper.CalculateQuestCurrentProgress(LastInGameQuestsInfo.quests[i]));

                if (progressDifference > Mathf.Epsilon)
                {
                    ChangedQuests.Add(InGameQuestsInfo.quests[i].id, (int)progressDifference);
                }
            }
        }

        public void ReplaceQuest(string newQuestId)
        {
            // Uses the same begin and finish events as reward claiming, so listeners see both
            // operations alike.
            OnBeginClaimReward?.Invoke();
            
            Action<ExecuteCloudScriptResult> onSuccess = result =>
                {
                    OnFinishClaimReward?.Invoke();

                    if (result.Error != null)
                    {
                        Debug.LogError(result.Error);
                        return;
                    }

                    // Set before parsing; ParseQuestsInfo then replaces it with the server's
                    // lastChange when the new snapshot has lastGivenTime.
                    lastChangeTime = PlayFabCtrl.ServerTime;

                    var jsonResult = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(result.FunctionResult.ToString());

                    ParseQuestsInfo(jsonResult["userQuestsInfo"].ToString());

                    if (jsonResult.ContainsKey("cost"))
                    {
                        // The returned cost is taken off the local "MO" balance.
                        PlayFabUserInfoCtrl.UpdateCurrency("MO", -Convert.ToInt32(jsonResult["cost"]));
                    }
                    
                    Metrica.ReportEventQuests(newQuestId, "сменить");
                };

            Action<PlayFabError> resque;
            resque = error =>
            {
                OnFinishClaimReward?.Invoke();
                Debug.LogError(error.ErrorMessage);
            };

            PlayFabClientAPI.ExecuteCloudScript(
                new ExecuteCloudScriptRequest
                {
                    FunctionName = "replaceQuest",
                    FunctionParameter = new { newId = newQuestId, free = IsFreeChangeQuest },
                    SpecificRevision = 782
                },
                onSuccess,
                resque
            );
        }

        /// <summary>
        /// Clears the snapshots and deltas only; lastChangeTime and nextQuestGivenDateTime keep
        /// their values.
        /// </summary>
        private void Reset()
        {
            InGameQuestsInfo = null;
            LastInGameQuestsInfo = null;
            ChangedQuests.Clear();
        }
    }
}
