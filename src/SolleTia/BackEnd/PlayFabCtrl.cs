/*
 * Static front for the PlayFab client session. Login state, session ticket, id and user name are
 * read through from other controllers. Server-corrected time, the Photon token, version checks
 * against title data and the player level come from PlayFab calls made here. Asynchronous methods
 * pass their outcome to the caller's callback from inside PlayFab success or failure delegates,
 * and most failures go to PlayFabErrorCtrl.onError. Player ids also convert between hexadecimal
 * PlayFab ids and a shorter '@'-prefixed base-36 form built on the 36-symbol alphabet.
 */
using Core;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using Random = System.Random;
using UnityEngine;
using UI.UGUI;
using ExitGames.Client.Photon.Chat;

namespace SolleTia.BackEnd
{
    public class PlayFabCtrl : MonoBehaviour
    {
        /// <summary>
        /// Callback shapes used by back-end calls: success first, then an optional error detail or
        /// payload.
        /// </summary>
        public delegate void CallBackWithError(bool result, string errorMessage = null, bool ignoreProcessError = false);
        public delegate void CallBackWithPFEeeror(bool result, PlayFabError error = null);
        public delegate void CallbackSeasonRewards(bool result, string errorMessage, List<string> grantedItemsList);
        public delegate void GetPlayerLevelCallback(bool result, int playerLevel);

        /// <summary>
        /// Digit alphabet for the player id encoding: a symbol's position is its value, so the base
        /// is 36.
        /// </summary>
        private const string _uniquePlayerIdKeys = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        public static bool IsLogged
        {
            get { return PlayFabLoginCtrl.IsLogged; }
        }

        public static string SessionTicket
        {
            get { return PlayFabLoginCtrl.SessionTicket; }
        }

        public static string PlayFabId
        {
            get { return PlayFabLoginCtrl.PlayFabId; }
        }
        

        /// <summary>
        /// Once the auto-update controller has obtained server time, its stored offset is added to
        /// local UTC; before that, plain local UTC is returned, so early readers can be off by the
        /// clock difference.
        /// </summary>
        public static DateTime ServerTime
        {
            get
            {
                if (PlayFabAutoUpdateCtrl.ServerTimeGeted)
                {
                    DateTime currentServerDate = DateTime.UtcNow + PlayFabAutoUpdateCtrl.CorrectorSpan;
                    return currentServerDate;
                }
                else
                {
                    return DateTime.UtcNow;
                }
            }
        }

        public static string PhotonCustomAuthenticationToken { get; private set; }

        public static string UserName
        {
            get { return PlayFabUserNameCtrl.UserName; }
        }

        /// <summary>
        /// Multicast handlers: onChange is raised by ProcessChange, and onLoadBasic fires after the
        /// Photon token arrives.
        /// </summary>
        public static System.Action onChange;

        public static System.Action onLoadBasic;

        /// <summary>
        /// Exceptions from handlers are logged instead of reaching the caller; a throwing handler
        /// stops the handlers after it in the invocation list.
        /// </summary>
        public static void ProcessChange()
        {
            try
            {
                if (onChange == null)
                {
                    return;
                }

                onChange();
            }
            catch (Exception e)
            {
                Core.Debug.LogError(e);
            }
        }

        /// <summary>
        /// Progress is reported before the login check, so a logged-out call still shows the step
        /// and then fails synchronously; otherwise the basic loader owns the callback.
        /// </summary>
        public static void LoadBasic(System.Action<bool> callBack)
        {
            StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.LoadBasic, "Start");
            UserPanel.SetProgresString("Load basic");
            if (!IsLogged)
            {
                callBack(false);
                return;
            }

            PlayFabBasicLoader.Instance.StartLoading(callBack);
        }

        /// <summary>
        /// Refreshes title data, then compares the build's minimal version key (Debug or release
        /// variant) with the game version. callBack(false, null) means the version is rejected,
        /// while false with a message means the data could not be read or the key is absent.
        /// </summary>
        public static void ValidateVersion(System.Action<bool, string> callBack)
        {
            UserPanel.SetProgresString("Validate Version");
            System.Action<bool, string> onHandleTitileData = delegate (bool result, string errorMessage)
            {
                if (result)
                {
                    var miniamlBuildKey = SettingsCtrl.CurrentBuildConfiguration() == SettingsCtrl.BuildConfiguration.Debug ? "minimalBuildVersion" : "minimalBuildVersionReliase";
                    if (PlayFabTitleDataCtrl.TitleData.ContainsKey(miniamlBuildKey))
                    {
                        var validateResult = PhotonNet.ValidateGameVersion(PlayFabTitleDataCtrl.TitleData[miniamlBuildKey]);
                        if (validateResult)
                        {
                            callBack(true, null); // Version is Actual
                        }
                        else
                        {
                            callBack(false, null); // Version is not Actual
                        }
                    }
                    else
                    {
                        callBack(false, Localization.Get("backend_internal_issues_error_msg"));
                        string message = "Sorry, we have some trouble. Please launch game later.";
                        Core.Debug.LogErrorPlayFab(message);
                    }
                }
                else
                {
                    callBack(false, errorMessage);
                }
            };

            PlayFabTitleDataCtrl.UpdateTitleData(onHandleTitileData);
        }

        /// <summary>
        /// Same check against title data already cached, with no request; a missing key counts as
        /// invalid.
        /// </summary>
        public static bool ValidateVersion()
        {
            var miniamlBuildKey = SettingsCtrl.CurrentBuildConfiguration() == SettingsCtrl.BuildConfiguration.Debug ? "minimalBuildVersion" : "minimalBuildVersionReliase";
            if (PlayFabTitleDataCtrl.TitleData.ContainsKey(miniamlBuildKey))
            {
                var validateResult = PhotonNet.ValidateGameVersion(PlayFabTitleDataCtrl.TitleData[miniamlBuildKey]);
                return validateResult;
            }

            return false;
        }

        /// <summary>
        /// The chat AppId is trimmed so stray whitespace in settings does not change the requested
        /// id.
        /// </summary>
        public static void GetPhotonToken(System.Action<bool> callBack)
        {
            UserPanel.SetProgresString("Get Ph token");
            var request = new GetPhotonAuthenticationTokenRequest { PhotonApplicationId = ChatSettings.Instance.AppId.Trim() };

            System.Action<GetPhotonAuthenticationTokenResult> handleResult = delegate (GetPhotonAuthenticationTokenResult result)
            {
                // The token is stored before callBack(true), and onLoadBasic fires only after the
                // caller's callback returns.
                PhotonCustomAuthenticationToken = result.PhotonCustomAuthenticationToken;
                callBack(true);
                if (PlayFabCtrl.onLoadBasic != null)
                    PlayFabCtrl.onLoadBasic();
            };

            System.Action<PlayFabError> failure = delegate (PlayFabError error)
            {
                PlayFabErrorCtrl.onError(error);
                callBack(false);
            };

            PlayFabClientAPI.GetPhotonAuthenticationToken(request, handleResult, failure);
        }

        /// <summary>
        /// Calls the getPlayerLevel cloud script for any player id; the callback is optional and
        /// gets (false, 0) on every failure path.
        /// </summary>
        public static void GetPlayerLevel(string playerPlayfabID, GetPlayerLevelCallback callBack = null)
        {
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "getPlayerLevel",
                FunctionParameter = new { playerPlayfabId = playerPlayfabID }
            };

            Action<ExecuteCloudScriptResult> onSuccess = delegate (ExecuteCloudScriptResult result)
            {
                try
                {
                    // A FunctionResult that is not a JSON object leaves obj null, so the indexer
                    // throws; that and any conversion error end in the catch as (false, 0).
                    var obj = result.FunctionResult as JsonObject;
                    string status = obj["status"] as string;
                    if (status == "OK")
                    {
                        int playerLevelValue = Convert.ToInt32(obj["playerLevelValue"]);
                        callBack?.Invoke(true, playerLevelValue);
                        PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());
                    }
                    else
                    {
                        callBack?.Invoke(false, 0);

                        Core.Debug.LogErrorPlayFab(result.FunctionResult);
                    }
                }
                catch (Exception)
                {
                    callBack?.Invoke(false, 0);
                }
            };

            Action<PlayFabError> onFailure = delegate (PlayFabError error)
            {
                callBack?.Invoke(false, 0);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onFailure);
        }

        public static string CurrentPlayFabIDToUniquePlayerId()
        {
            return PlayFabIDToUniquePlayerId(PlayFabId);
        }

        public static string PlayFabIDToUniquePlayerId(string playfabId)
        {
            if (!string.IsNullOrEmpty(playfabId))
            {
                ulong seed = UInt64.Parse(playfabId, System.Globalization.NumberStyles.HexNumber);
                ulong chars_count = (ulong)_uniquePlayerIdKeys.Length;
                var uniquePlayerId = new System.Text.StringBuilder(string.Empty);
                ulong last_index = 0;
                ulong index = 0;
                // The do-while makes a zero id still emit one symbol, giving "@A".
                do
                {
                    last_index = seed / chars_count;
                    index = seed % chars_count;
                    uniquePlayerId.Insert(0, _uniquePlayerIdKeys.Substring((int)index, 1));
                    seed = last_index;
                } while (last_index != 0);
                string result = "@" + uniquePlayerId;
                return result;
            }

            return null;
        }

        /// <summary>
        /// Decodes a validated '@' id to uppercase hex without leading zeros, or returns null when
        /// validation fails. Each symbol's alphabet index is multiplied by the MathHelper.Power
        /// value for its position, with the exponent counting down from Length - 1 to 0, and the
        /// products are summed.
        /// </summary>
        public static string UniquePlayerIDToPlayfabID(string playerID)
        {
            if (ValidatePlayerId(playerID))
            {
                ulong chars_count = (ulong)_uniquePlayerIdKeys.Length; // Number system
                ulong sum = 0;
                // Removes every '@', not only the prefix, and upper-cases the rest so lowercase
                // input decodes like uppercase.
                string correctPlayerId = playerID.Replace("@", string.Empty).ToUpper();
                int power = correctPlayerId.Length - 1; 
                for (int i = 0; i < correctPlayerId.Length; i++)
                {
                    ulong index = (ulong)_uniquePlayerIdKeys.IndexOf(correctPlayerId.Substring(i, 1));
                    ulong child = index * MathHelper.Power(chars_count, power - i);
                    sum += child;
                }
                string result = sum.ToString("X");
                return result;
            }


            return null;
        }

        public static bool ValidatePlayerId(string playerId)
        {
            if (string.IsNullOrEmpty(playerId) || !playerId.StartsWith("@"))
                return false;

            string correctPlayerId = playerId.Replace("@", string.Empty).ToUpper();
            char[] digits = _uniquePlayerIdKeys.ToCharArray();

            foreach (char symbol in correctPlayerId.ToCharArray())
            {
                if (!digits.Contains(symbol))
                    return false;
            }

            return correctPlayerId.Length <= 14 && correctPlayerId.Length >= 10;
        }

        [UsedImplicitly]
        protected void Awake()
        {
            if (GetComponent<PlayFabAutoUpdateCtrl>() == null)
            {
                gameObject.AddComponent<PlayFabAutoUpdateCtrl>();
            }

        }
    }
}
