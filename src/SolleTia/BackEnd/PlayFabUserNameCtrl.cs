/*
 * Holds the player's PlayFab display name and the change-name state in static members. Assigning
 * UserName trims the value, raises onChangeName and, for a non-empty name, passes it to
 * DeviceIdController. AddNameToAccount and ChangeDisplayName send the name to PlayFab and take the
 * name the server returns. ChangeDisplayName makes the first change free and charges for later
 * ones through a cloud script. The viewed flag and change count are loaded from user data by
 * ConfigureChangeNameStateWithUserData and written back by SaveChangeNameState.
 */
using System;
using Core;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public static class PlayFabUserNameCtrl
    {
        #region Fields

        /// <summary>
        /// Starts as an empty string, but the setter stores null when null is assigned.
        /// </summary>
        private static string _userName = string.Empty;
        /// <summary>
        /// Invoked on every assignment to UserName, including the empty name set by OnLogOut.
        /// </summary>
        public static Action<string> onChangeName;

        #endregion


        #region Properties

        /// <summary>
        /// Backed by the presence of the "changeNameViewed" key in user data; the key's value is
        /// never read.
        /// </summary>
        public static bool ChangeNameWindowViewed { get; private set; }
        /// <summary>
        /// Number of paid-or-free name changes so far; 0 means the next change is free.
        /// </summary>
        public static int ChangeNameCount { get; private set; }


        public static string UserName
        {
            get { return _userName; }
            set
            {
                // Trims surrounding spaces, so "  Bob " becomes "Bob"; null stays null instead of
                // throwing.
                _userName = value == null ? null : value.Trim();

               if (onChangeName != null)
                    onChangeName (_userName);

                // The account name is only pushed for non-empty names, so the logout reset does
                // not overwrite it with an empty string.
                if (!string.IsNullOrEmpty(_userName))
                    Network.Logins.DeviceIdController.SetAccountName (_userName);
            }
        }

        #endregion

        /// <summary>
        /// Resets local state only; nothing is written to the server here.
        /// </summary>
        public static void OnLogOut()
        {
            UserName = string.Empty;
            ChangeNameCount = 0;
            ChangeNameWindowViewed = false;
        }
        
        /// <summary>
        /// Sets the display name with no price check and without changing ChangeNameCount or the
        /// saved change-name state.
        /// </summary>
        public static void AddNameToAccount (string name, PlayFabCtrl.CallBackWithError callBack)
        {
            var request = new UpdateUserTitleDisplayNameRequest { DisplayName = name };

            Action<UpdateUserTitleDisplayNameResult> onChangeNameResult = result =>
            {
                // Stores the name returned by the server rather than the requested one, and it
                // passes through the UserName setter with its trim and event.
                UserName = result.DisplayName;

                if (callBack != null) 
                    callBack (true);
            };

            Action<PlayFabError> onChangeNameError = error =>
            {
                PlayFabErrorCtrl.onError (error);

                if (callBack != null)
                    callBack (false, PlayFabErrorCtrl.ParsePlayFabError (error), true);
            };

            PlayFabClientAPI.UpdateUserTitleDisplayName (request, onChangeNameResult, onChangeNameError);
        }

        public static void ChangeDisplayName (string name, PlayFabCtrl.CallBackWithError callBack = null)
        {
            // The title data value is parsed before any check, so a non-numeric "changeNamePrice"
            // throws here even when the change would be free.
            var changeNamePrice = int.Parse(PlayFabTitleDataCtrl.TitleData["changeNamePrice"]);
            var billsCount = PlayFabUserInfoCtrl.GetCurrency("MO");
            // The first change is always allowed. After that the "MO" balance must be at least the
            // price. For example, with a price of 100, a balance of 100 passes and a balance of 99
            // is rejected.
            var isNamePriceOk = ChangeNameCount == 0 || !(changeNamePrice > billsCount);
            
            if (!isNamePriceOk)
            {
                if (callBack != null) 
                    callBack(false, UI.UGUI.Localization.Get("change_name_not_enough_bills"), false);   
                return;
            }

            var request = new UpdateUserTitleDisplayNameRequest { DisplayName = name };

            Action<UpdateUserTitleDisplayNameResult> onChangeNameResult = result =>
            {
                UserName = result.DisplayName;

                // ChangeNameCount still holds the value from before this change, because
                // SaveChangeNameState below increments it afterwards. That is why only changes
                // after the first are charged.
                if (ChangeNameCount > 0)
                {
                    var substractBillsRequest = new ExecuteCloudScriptRequest()
                    {
                        FunctionName = "payForChangeNameFeature"
                    };
                    
                    // Expects a JSON object with a "status" field; only "OK" reports the spend and
                    // refreshes user info. Any other status is logged, and a cast or lookup
                    // failure is caught and logged with the raw result.
                    Action<ExecuteCloudScriptResult> onSubstractBillsResult = substractBillsResult =>
                    {
                        try
                        {
                            var jsonResult = substractBillsResult.FunctionResult as PlayFab.Json.JsonObject;
                            var status = jsonResult["status"] as string;
                            if (status == "OK")
                            {
                                Core.Metrica.Metrica.ReportEventHardCurrency(-changeNamePrice, "ChangeName", 
                                    Core.Metrica.Metrica.CurrencyCategory.OTHER, "Profile");
                                Core.Metrica.Metrica.ReportChangeName();
                                PlayFabUserInfoCtrl.UpdateUserInfo (null);
                            }
                            else
                            {
                                Core.Debug.LogErrorPlayFab(substractBillsResult.FunctionResult);
                            }
                        }
                        catch (Exception e)
                        {
                            Core.Debug.LogErrorPlayFab(
                                "payForChangeNameFeature parse: " + substractBillsResult.FunctionResult + " || "+ e);
                        }
                    };
                    // The charge runs independently, and the code does not wait for it.
                    // SaveChangeNameState and callBack(true) below can run before the payment
                    // result arrives, or even if the payment fails.
                    PlayFabClientAPI.ExecuteCloudScript (substractBillsRequest, onSubstractBillsResult, PlayFabErrorCtrl.onError);
                }
                
                // Marks the window as viewed and increments the count both locally and in user
                // data; for example, 0 becomes 1, so the next change is charged.
                SaveChangeNameState (true, ChangeNameCount + 1);

                if (callBack != null)
                    callBack (true);
            };

            Action<PlayFabError> onChangeNameError = error =>
            {
                PlayFabErrorCtrl.onError (error);

                if (callBack != null)
                    callBack (false, PlayFabErrorCtrl.ParsePlayFabError (error), true);
            };

            PlayFabClientAPI.UpdateUserTitleDisplayName (request, onChangeNameResult, onChangeNameError);
        }

        /// <summary>
        /// A null dictionary leaves the current values untouched. A missing "changeNameCount" key
        /// sets the count to 0, and a non-integer value throws.
        /// </summary>
        public static void ConfigureChangeNameStateWithUserData (System.Collections.Generic.Dictionary<string, UserDataRecord> dataDictionary)
        {
            if (dataDictionary != null)
            {
                ChangeNameWindowViewed = dataDictionary.ContainsKey ("changeNameViewed");
                ChangeNameCount = dataDictionary.ContainsKey ("changeNameCount") ? int.Parse(dataDictionary["changeNameCount"].Value) : 0;
            }
        }

        /// <summary>
        /// Updates the local properties first, then sends public user data. A failed request is
        /// only reported, so the local values are kept.
        /// </summary>
        public static void SaveChangeNameState (bool viewed, int count)
        {
            ChangeNameWindowViewed = viewed;
            ChangeNameCount = count;

            var data = new System.Collections.Generic.Dictionary<string, string>();

            // When viewed is false, the key is simply left out of the request.
            if (ChangeNameWindowViewed)
            {
                data["changeNameViewed"] = String.Empty;
            }

            data["changeNameCount"] = ChangeNameCount.ToString();

            // No action is needed on success, because local state was already set above.
            Action<UpdateUserDataResult> onUpdateUserData = updateResult =>
            {
            };

            Action<PlayFabError> onError = error =>
            {
                PlayFabErrorCtrl.onError (error);
            };

            UpdateUserDataRequest requestData = new UpdateUserDataRequest();
            requestData.Data = data;
            requestData.Permission = UserDataPermission.Public;

            PlayFabClientAPI.UpdateUserData (requestData, onUpdateUserData, onError);
   		}

        /// <summary>
        /// Builds "Guest" followed by the 8-character result of GenerateRandomAlphanumericString.
        /// The method reads no player id.
        /// </summary>
        public static string GuestNameFromPlayerId()
        {
            return "Guest" + Shared.UnityHelpers.PlayfabExtensions.GenerateRandomAlphanumericString(8);
        }
    }
}
