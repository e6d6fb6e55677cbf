/*
 * Lets a logged-in player whose read-only user data has an "admin" key ask a cloud script to ban
 * another player, and reports the outcome through a boolean callback. IsAdmin gates the request,
 * and AddBun sends the target's id as the function parameter. AddBun treats only a "status" of
 * "OK" in the script's JSON result as success.
 */
using System;

using PlayFab.ClientModels;

using UI.UGUI;

namespace SolleTia.BackEnd
{
    
    public class PlayFabAdminCtrl
    {
        private const string ADMIN_FLAG = "admin";

        public static bool IsAdmin
        {
            get
            {
                if (!PlayFabCtrl.IsLogged)
                    return false;
                // Only the presence of the key counts. Its stored value is never read, so any
                // value grants admin.
                if (PlayFabUserInfoCtrl.userReadOnlyData == null || !PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(ADMIN_FLAG))
                    return false;
                return true;
            }
        }

        public static void AddBun(string playFabIdForBan, Action<bool> callBack)
        {
            // Non-admins get an early return, and the callback is never invoked, so callers
            // waiting on it get no answer.
            if (!IsAdmin)
                return;
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "adminBanUser", 
                FunctionParameter = new
                {
                    playFabId = playFabIdForBan
                }
            };
            Action<ExecuteCloudScriptResult> success = delegate(ExecuteCloudScriptResult result)
            {
                try
                {
                    // A result that is not a JSON object, or has no readable "status", throws
                    // here. The catch below turns that into a false callback plus a log entry.
                    PlayFab.Json.JsonObject jsonRes = result.FunctionResult as PlayFab.Json.JsonObject;
                    string status = jsonRes["status"] as string;
                    if (status == "OK")
                    {
                        if (callBack != null)
                            callBack(true);
                    }
                    else
                    {
                        if (callBack != null)
                            callBack(false);
                        // The whole function result is logged so the script's own explanation of a
                        // non-OK status is visible.
                        UnityEngine.Debug.LogError(result.FunctionResult);
                    }
                }
                catch (Exception e)
                {
                    if (callBack != null)
                        callBack(false);
                    UnityEngine.Debug.LogError(string.Concat("AddBun parse: ", result.FunctionResult, " || ", e));
                }
            };
            Action<PlayFab.PlayFabError> failure = delegate(PlayFab.PlayFabError error)
            {
                if (callBack != null)
                    callBack(false);
                PlayFabErrorCtrl.onError(error);
                // A transport or API failure is also shown to the user as a notification, unlike
                // the status and parse failures, which are only logged.
                UIAlertView.ShowNotification(string.Concat("AddBun ERROR2 ", error.Error, " ", error.ErrorMessage));
            };
            PlayFab.PlayFabClientAPI.ExecuteCloudScript(request, success, failure);
        }
    }
}
