/*
 * Tracks the current player's chat and in-game bans. GetPlayerReportState asks a cloud script for
 * one report type's state, stores the remaining and total ban times in seconds, and shows warning
 * or ban notifications the script flags. While time remains it runs one countdown coroutine per
 * type. When a countdown reaches zero it queries the server again, so the banned flags are only
 * cleared by a fresh server answer. OnLogOut resets every value and stops both timers.
 */
using System;
using System.Collections;

using PlayFab.ClientModels;

using UI.UGUI;

using UnityEngine;

namespace SolleTia.BackEnd
{
    public static class PlayFabBanCtrl
    {
        /// <summary>
        /// A non-null handle means that type's countdown is running; GetPlayerReportState checks it
        /// so a second timer is never started for the same type.
        /// </summary>
        private static Coroutine chatBanCoroutine;
        private static Coroutine ingameBanCoroutine;

        public static bool IsChatBanned { get; private set; }

        public static bool IsIngameBanned { get; private set; }

        /// <summary>
        /// Remaining ban time in seconds, decremented once per second by the matching timer
        /// coroutine.
        /// </summary>
        public static int ChatBanDuration { get; private set; }

        public static int IngameBanDuration { get; private set; }

        /// <summary>
        /// Full ban length in seconds as reported by the server, used to show the ban length in
        /// hours.
        /// </summary>
        public static int ChatBanTotalDuration { get; private set; }

        public static int IngameBanTotalDuration { get; private set; }

        /// <summary>
        /// Clears all ban state so the next account does not inherit the previous one's bans or
        /// running timers.
        /// </summary>
        public static void OnLogOut()
        {
            IngameBanDuration = 0;
            ChatBanDuration = 0;
            ChatBanTotalDuration = 0;
            IngameBanTotalDuration = 0;
            IsChatBanned = false;
            IsIngameBanned = false;
            if (chatBanCoroutine != null)
            {
                CoroutinesHelper.StopCoroutine(chatBanCoroutine);
                chatBanCoroutine = null;    
            }
            if (ingameBanCoroutine != null)
            {
                CoroutinesHelper.StopCoroutine(ingameBanCoroutine);
                ingameBanCoroutine = null;
            }
        }

        /// <summary>
        /// Decrement happens before each one-second wait. With 3 seconds left the value goes 2, 1,
        /// 0 and the loop ends about 3 seconds later. IsChatBanned stays true until the server
        /// re-query below answers.
        /// </summary>
        private static IEnumerator ChatBanTimerCoroutine()
        {
            while (ChatBanDuration > 0)
            {
                ChatBanDuration--;
                yield return new WaitForSeconds(1f);
            }
            // The handle is cleared before re-querying. If it were left set, the success handler
            // would see a timer as running and would not start a new one when the server still
            // reports time left.
            if (chatBanCoroutine != null)
            {
                CoroutinesHelper.StopCoroutine(chatBanCoroutine);    
                chatBanCoroutine = null;
            }
            // The re-query passes no callback; it only refreshes state and notifications.
            GetPlayerReportState(PlayFabFriendsCtrl.ReportType.ChatReport);
        }

        /// <summary>
        /// Same countdown as the chat timer, applied to the in-game ban, ending with an in-game
        /// re-query.
        /// </summary>
        private static IEnumerator IngameBanTimerCoroutine()
        {
            while (IngameBanDuration > 0)
            {
                IngameBanDuration--;
                yield return new WaitForSeconds(1f);
            }
            if (ingameBanCoroutine != null)
            {
                CoroutinesHelper.StopCoroutine(ingameBanCoroutine);
                ingameBanCoroutine = null;
            }
            GetPlayerReportState(PlayFabFriendsCtrl.ReportType.IngameReport);
        }

        /// <summary>
        /// The callback receives true only when the script returns status "OK" and every field
        /// parsed; all other paths pass false.
        /// </summary>
        public static void GetPlayerReportState(PlayFabFriendsCtrl.ReportType type, PlayFabCtrl.CallBackWithError callBack = null)
        {
            // Any type other than ChatReport is treated as the in-game report.
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = type == PlayFabFriendsCtrl.ReportType.ChatReport ? "getChatReportsState" : "getIngameReportsState",
                FunctionParameter = new { }
            };
            Action<ExecuteCloudScriptResult> success = delegate(ExecuteCloudScriptResult result)
            {
                try
                {
                    PlayFab.Json.JsonObject jsonRes = result.FunctionResult as PlayFab.Json.JsonObject;
                    string status = jsonRes["status"] as string;
                    if (status == "OK")
                    {
                        // A missing key or non-numeric value throws here and is handled by the
                        // catch, leaving earlier state untouched.
                        int remainingBanDuration = Convert.ToInt32(jsonRes["remainingBanDuration"]);
                        int showWarning = Convert.ToInt32(jsonRes["showWarning"]);
                        int showBanStarted = Convert.ToInt32(jsonRes["showBanStarted"]);
                        int showBanFinished = Convert.ToInt32(jsonRes["showBanFinished"]);
                        int totalBanDuration = Convert.ToInt32(jsonRes["totalBanDuration"]);

                        if (type == PlayFabFriendsCtrl.ReportType.ChatReport)
                        {
                            IsChatBanned = remainingBanDuration > 0;
                            // convert from miliseconds to seconds
                            ChatBanDuration = remainingBanDuration / 1000;
                            // Integer division truncates, e.g. 90500 ms becomes 90 seconds.
                            ChatBanTotalDuration = totalBanDuration / 1000;
                        }
                        else
                        {
                            IsIngameBanned = remainingBanDuration > 0;
                            IngameBanDuration = remainingBanDuration / 1000;
                            IngameBanTotalDuration = totalBanDuration / 1000;
                            // Only an active in-game ban updates the matchmaking penalty and, if
                            // the match button controller exists, refreshes its buttons.
                            if (IngameBanDuration > 0)
                            {
                                Core.Client.MatchingPunishManager.UpdatePenaltyDate(IngameBanDuration);
                                if (MatchButtonController.Instance != null)
                                {
                                    MatchButtonController.Instance.RefreshMatchButtonsStateWithCharacter();
                                    MatchButtonController.Instance.UpdateMatchButtons();
                                }
                            }
                        }

                        // If a timer for this type is already running it is kept. The durations
                        // were just overwritten above, so the running loop continues counting from
                        // the new value.
                        if (remainingBanDuration > 0)
                        {
                            if (type == PlayFabFriendsCtrl.ReportType.ChatReport)
                            {
                                if (chatBanCoroutine == null)
                                    chatBanCoroutine = CoroutinesHelper.StartCoroutine(ChatBanTimerCoroutine());
                            }
                            else
                            {
                                if (ingameBanCoroutine == null)
                                    ingameBanCoroutine = CoroutinesHelper.StartCoroutine(IngameBanTimerCoroutine());
                            }
                        }
                        else
                        {
                            // No time left means the ban is over on the server, so any running
                            // countdown is stopped.
                            if (type == PlayFabFriendsCtrl.ReportType.ChatReport)
                            {
                                if(chatBanCoroutine != null)
                                {
                                    CoroutinesHelper.StopCoroutine(chatBanCoroutine);
                                    chatBanCoroutine = null;
                                }
                            }
                            else
                            {
                                if (ingameBanCoroutine != null)
                                {
                                    CoroutinesHelper.StopCoroutine(ingameBanCoroutine);
                                    ingameBanCoroutine = null;
                                }
                            }
                        }

                        // The total is shown in whole hours with truncation: 7200 s shows 2, 5400
                        // s shows 1, and anything under 3600 s shows 0.
                        int typeTotalBanDuration = type == PlayFabFriendsCtrl.ReportType.ChatReport
                            ? ChatBanTotalDuration
                            : IngameBanTotalDuration;

                        // The three flags are checked independently, so one answer can show a
                        // warning, a finished message and a started message together.
                        if (showWarning != 0)
                        {
                            string localizationKey = type == PlayFabFriendsCtrl.ReportType.ChatReport
                                ? "reports_chat_warning_message"
                                : "reports_ingame_warning_message";
                            UIAlertView.ShowNotification(string.Format(UI.UGUI.Localization.Get(localizationKey), typeTotalBanDuration / 3600));
                        }
                        if (showBanFinished != 0)
                        {
                            string localizationKey = type == PlayFabFriendsCtrl.ReportType.ChatReport
                                ? "reports_chat_ban_finished_message"
                                : "reports_ingame_ban_finished_message";
                            UIAlertView.ShowNotification(localizationKey);
                        }
                        if (showBanStarted != 0)
                        {
                            string localizationKey = type == PlayFabFriendsCtrl.ReportType.ChatReport
                                ? "reports_chat_ban_message"
                                : "reports_ingame_ban_message";
                            UIAlertView.ShowNotification(string.Format(UI.UGUI.Localization.Get(localizationKey), typeTotalBanDuration / 3600));
                        }

                        if (callBack != null)
                            callBack(true, null);
                    }
                    else
                    {
                        // A non-OK status is logged and reported as failure without changing any
                        // stored ban state.
                        Core.Debug.LogErrorPlayFab(result.FunctionResult);
                        if (callBack != null)
                            callBack(false, null);
                    }
                }
                catch (Exception e)
                {
                    if (callBack != null)
                        callBack(false, null);
                    Core.Debug.LogErrorPlayFab(string.Concat("GetPlayerReportState parse: ", result.FunctionResult, " || ", e));
                }
            };
            // On a request failure the stored ban state is left as it was; only the callback and
            // shared error handler are told.
            Action<PlayFab.PlayFabError> failure = delegate (PlayFab.PlayFabError error)
            {
                if (callBack != null)
                    callBack(false, null);
                PlayFabErrorCtrl.onError(error);
            };
            PlayFab.PlayFabClientAPI.ExecuteCloudScript(request, success, failure);
        }
    }
}
