/*
 * Wraps PlayFab client calls for the player's account: password recovery, adding a username and
 * password, linking and unlinking device, Game Center and Google identities, and refreshing cached
 * account info. Calls report through a CallBackWithError as (success, error text, false). Failures
 * first go to PlayFabErrorCtrl.onError and are then reported with the parsed error.
 * UpdateAccountInfo fills the static accountInfo field, which the unlink calls read for device
 * ids, and can go on to link the current device.
 */
using System;
using UI.UGUI;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public static class PlayFabAccountCtrl
    {
        
        
        /// <summary>
        /// Cached result of the last successful UpdateAccountInfo; null before that and after
        /// OnLogOut.
        /// </summary>
        public static PlayFab.ClientModels.UserAccountInfo accountInfo;

        



        public static void OnLogOut()
        {
            accountInfo = null;
        }

        public static bool IsGuestOnlyAccount()
        {
            // Without cached info, the account is not treated as guest-only.
            if (accountInfo == null) return false;
            // Device ids and Facebook do not count, so an account with only those links is
            // guest-only.
            return accountInfo.GameCenterInfo == null
                   && accountInfo.CustomIdInfo == null
                   && accountInfo.GoogleInfo == null
                   && accountInfo.Username == null;
        }

        #region Solletia account



        public static void SendRecoverPasswordRequest(string email, PlayFabCtrl.CallBackWithError callback)
        {
            // Shared failure path: log through the error controller, then report the parsed
            // message. The callback may be null.
            Action<PlayFab.PlayFabError> errorCallback = error =>
            {
                PlayFabErrorCtrl.onError(error);
                callback?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error), false);
            };
            // PlayFab sends the recovery mail for this title; success carries nothing beyond the
            // flag.
            PlayFab.PlayFabClientAPI.SendAccountRecoveryEmail(new PlayFab.ClientModels.SendAccountRecoveryEmailRequest
            {
                Email = email, TitleId = PlayFab.PlayFabSettings.TitleId
            }, result =>
            {
                callback?.Invoke(true, null, false);
            }, errorCallback);
        }

        public static void AddPlayFabAccountToAccount(string username, string email, string password, PlayFabCtrl.CallBackWithError callback)
        {
            Action<PlayFab.PlayFabError> errorCallback = error =>
            {
                PlayFabErrorCtrl.onError(error);
                callback?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error), false);
            };
            // Adds username, email and password as a login to the account currently signed in.
            PlayFab.PlayFabClientAPI.AddUsernamePassword(new PlayFab.ClientModels.AddUsernamePasswordRequest
            {
                Username = username,
                Email = email,
                Password = password
            }, result =>
            {
                callback?.Invoke(true, null, false);
            }, errorCallback);
        }

        #endregion

        #region LinkedAccounts

        public static void UnlinkAccount(LinkedAccountUIHandler.LinkedAccountType type, PlayFabCtrl.CallBackWithError callback)
        {
            Action<PlayFab.PlayFabError> errorCallback = error =>
            {
                PlayFabErrorCtrl.onError(error);
                callback?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error), false);
            };
            // Reported before the request, so the metric is sent whether or not the unlink
            // succeeds.
            Core.Metrica.Metrica.ReportSocialConnect(type + "", "disconnect");

            switch (type)
            {
                case LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount:
                    // Reads the id from cached accountInfo. UpdateAccountInfo must have run and an
                    // Android device link must exist, or this throws NullReferenceException before
                    // any request is made.
                    PlayFab.PlayFabClientAPI.UnlinkAndroidDeviceID(
                        new PlayFab.ClientModels.UnlinkAndroidDeviceIDRequest
                        {
                            AndroidDeviceId = accountInfo.AndroidDeviceInfo.AndroidDeviceId
                        }, result =>
                        {
                            // The stored local id is cleared only on an Android device; unlinking
                            // an Android link from iOS leaves the local id alone.
                            if (Application.platform == RuntimePlatform.Android)
                            {
                                Network.Logins.DeviceIdController.ClearCurrentDeviceId();
                            }
                            
                            callback?.Invoke(true, null, false);
                        }, errorCallback);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.GameCenterAccount:
                    PlayFab.PlayFabClientAPI.UnlinkGameCenterAccount(new PlayFab.ClientModels.UnlinkGameCenterAccountRequest(), result =>
                    {
                        callback?.Invoke(true, null, false);

                    }, errorCallback);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.GoogleAccount:
                    PlayFab.PlayFabClientAPI.UnlinkGoogleAccount(new PlayFab.ClientModels.UnlinkGoogleAccountRequest(), result =>
                    {
                        callback?.Invoke(true, null, false);
                    }, errorCallback);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.iOsDeviceAccount:
                    // Same rule as the Android branch: the iOS id comes from the cache, and the
                    // local id is cleared only on an iPhone.
                    PlayFab.PlayFabClientAPI.UnlinkIOSDeviceID(
                        new PlayFab.ClientModels.UnlinkIOSDeviceIDRequest
                        {
                            DeviceId = accountInfo.IosDeviceInfo.IosDeviceId
                        }, result =>
                        {
                            if (Application.platform == RuntimePlatform.IPhonePlayer)
                            {
                                Network.Logins.DeviceIdController.ClearCurrentDeviceId();
                            }
                            callback?.Invoke(true, null, false);
                        }, errorCallback);
                    break;
                // No request is made and the callback is never invoked.
                case LinkedAccountUIHandler.LinkedAccountType.SolletiaAccount:
                    break;
                // No request is made. The callback is invoked without a null check, so it must be
                // non-null, and it always receives success.
                case LinkedAccountUIHandler.LinkedAccountType.VKAccount:
                {
                    Core.Debug.LogError("Removed");
                    callback.Invoke(true, null, false);
                    break;
                }
            }
        }
        
        /// <summary>
        /// Runs after each account refresh. On iOS it drops an Android device link and on Android
        /// an iOS one, so the account keeps no device link from the other mobile platform; other
        /// platforms do nothing.
        /// </summary>
        public static void AutomaticUnlinkOtherDevices(PlayFab.ClientModels.UserAccountInfo accountInfo)
        {
	        if (Application.platform == RuntimePlatform.IPhonePlayer)
	        {
		        if (accountInfo.AndroidDeviceInfo != null)
		        {
			        // A null callback works here because these branches use null-conditional
			        // invokes. UnlinkAccount reads the static field, not this parameter.
			        UnlinkAccount(LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount, null);
		        }
	        }
	        else if (Application.platform == RuntimePlatform.Android)
	        {
		        if (accountInfo.IosDeviceInfo != null)
		        {
			        UnlinkAccount(LinkedAccountUIHandler.LinkedAccountType.iOsDeviceAccount, null);
		        }
	        }
        }


        #region HelperMethods

        /// <summary>
        /// Update accountInfo that save in PlayFabAccountCtrl.
        /// </summary>
        public static void UpdateAccountInfo(PlayFabCtrl.CallBackWithError callBack, bool linkAccount)
        {
            PlayFabErrorCtrl.AddDebugMessage("PF-UpdateAccountInfo");
            Action<PlayFab.ClientModels.GetAccountInfoResult> onResult = result =>
            {
                try
                {
                    // A null AccountInfo or TitleInfo throws here and lands in the catch below,
                    // which clears the name and reports failure.
                    var name = result.AccountInfo.TitleInfo.DisplayName;
                    PlayFabUserNameCtrl.UserName = string.IsNullOrEmpty(name) ? string.Empty : name;

                    // Must be cached before AutomaticUnlinkOtherDevices, whose unlink calls read
                    // device ids from this field.
                    accountInfo = result.AccountInfo;

                    if (accountInfo.GoogleInfo != null) Core.Metrica.Metrica.LinkedAccount.Add("google");
                    if (accountInfo.FacebookInfo != null) Core.Metrica.Metrica.LinkedAccount.Add("fb");
                    Core.Metrica.Metrica.CreatedAccount = accountInfo.Created.ToString();
                    Core.Metrica.Metrica.GetPlayerSegments();
                    AutomaticUnlinkOtherDevices(accountInfo);
                    // When linking, the callback is left to LinkAccount, which reports once the
                    // link request finishes.
                    if (linkAccount)
                    {
                        AutomaticLinkDevice(callBack);
                    }
                    else
                    {
                        callBack.Invoke(true, null, false);
                    }
                    // Runs on success and on the PlayFab error path, but not when the catch below
                    // runs.
                    PlayFabCtrl.ProcessChange();
                }
                catch (Exception e)
                {
                    Core.Debug.LogErrorPlayFab($"UpdateAccountInfo ERROR: {e}");
                    PlayFabUserNameCtrl.UserName = string.Empty;
                    // The failure reported here carries no error text.
                    if(callBack != null)
                        callBack.Invoke(false, null, false);
                }
            };
            Action<PlayFab.PlayFabError> onError = error =>
            {

                PlayFabErrorCtrl.AddDebugMessage("PF-UpdateAccountInfo-error");
                PlayFabErrorCtrl.onError(error);
                callBack?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error), false);
                PlayFabCtrl.ProcessChange();
            };
            // Requests info for the signed-in player id held by PlayFabCtrl.
            PlayFab.PlayFabClientAPI.GetAccountInfo(new PlayFab.ClientModels.GetAccountInfoRequest
            {
                PlayFabId = PlayFabCtrl.PlayFabId,
            }, onResult, onError);
        }


        public static void AutomaticLinkDevice(PlayFabCtrl.CallBackWithError callback)
        {
            // macOS players also take the iOS device path. On any other platform nothing is linked
            // and the callback is never called.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                LinkAccount(LinkedAccountUIHandler.LinkedAccountType.iOsDeviceAccount, callback);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                LinkAccount(LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount, callback);
            }
        }

        public static void LinkAccount(LinkedAccountUIHandler.LinkedAccountType type, PlayFabCtrl.CallBackWithError callback)
        {
            Action<PlayFab.PlayFabError> errorCallBack = error =>
            {
                PlayFabErrorCtrl.onError(error);
                callback?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error), false);
            };

            switch (type)
            {
                case LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount:
                    // A fresh id is generated for each link and stored locally only after PlayFab
                    // accepts it, so a failed link keeps the previous id. ForceLink moves the id
                    // from any other account that holds it.
                    var androidDeviceId = Network.Logins.DeviceIdController.GenerateNewDeviceId();
                    PlayFab.PlayFabClientAPI.LinkAndroidDeviceID(new PlayFab.ClientModels.LinkAndroidDeviceIDRequest
                    {
                        AndroidDeviceId = androidDeviceId, ForceLink = true
                    }, result =>
                    {
                        Network.Logins.DeviceIdController.SetCurrentDeviceId(androidDeviceId);
                        callback?.Invoke(true, null, false);
                    }, errorCallBack);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.GameCenterAccount:
                    // Kept in a static field because LinkWithGameCenter receives only the token
                    // result. A second Game Center link started before the first finishes replaces
                    // this callback.
                    _linkGameCentrCallBack = callback;
                    IOSSupprot.GetToken(LinkWithGameCenter);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.GoogleAccount:
                    // The flow below reports through callback directly; this field is read only by
                    // LinkWithGoogleAccount.
                    _linkGoogleCallBack = callback;
                    AndroidSupport.Activate();
                    // Links using a server auth code from the Google Play Games client, so it runs
                    // only after Social sign-in has succeeded.
                    Action authenticate = () =>
                    {
                        var serverAuthCode = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
                        var linkRegistrationRequest = new PlayFab.ClientModels.LinkGoogleAccountRequest { ServerAuthCode = serverAuthCode };
                        Action<PlayFab.ClientModels.LinkGoogleAccountResult> onLinkSuccess = linkResult =>
                        {
                            Core.Debug.Log("Google account linked.");
                            callback?.Invoke(true, null, false);
                        };
                        PlayFab.PlayFabClientAPI.LinkGoogleAccount(linkRegistrationRequest, onLinkSuccess, errorCallBack);
                    };
                    if (UnityEngine.Social.localUser.authenticated)
                    {
                        authenticate();
                    }
                    else
                    {
                        UnityEngine.Social.localUser.Authenticate(success =>
                        {
                            if (success)
                            {
                                authenticate();
                            }
                            else
                            {
                                Core.Debug.Log("GoogleLoginLog: Google Failed to Authroize your login");
                                // This failure path invokes callback without a null check and with
                                // no error text.
                                callback.Invoke(false, null, false);
                            }
                        });
                    }
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.iOsDeviceAccount:
                    // Same order as the Android branch: generate the id, force-link it, and store
                    // it only after success.
                    var iosDeviceId = Network.Logins.DeviceIdController.GenerateNewDeviceId();
                    PlayFab.PlayFabClientAPI.LinkIOSDeviceID(new PlayFab.ClientModels.LinkIOSDeviceIDRequest
                    {
                        DeviceId = iosDeviceId, ForceLink = true
                    }, result =>
                    {
                        Network.Logins.DeviceIdController.SetCurrentDeviceId(iosDeviceId);
                        callback?.Invoke(true, null, false);
                    }, errorCallBack);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.SolletiaAccount:
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.VKAccount:
                    // Always reports failure with a fixed message; callback must be non-null here.
                    callback.Invoke(false, "removeeed", false);
                    break;
            }
        }

        private static PlayFabCtrl.CallBackWithError _linkGameCentrCallBack;

        /// <summary>
        /// Continuation handed to IOSSupprot.GetToken. On success it links IOSSupprot.Token with
        /// ForceLink false, so PlayFab rejects an id already bound to another account. Either way,
        /// the stored callback gets the result.
        /// </summary>
        private static void LinkWithGameCenter(bool value, string errorMessage, bool ignoreErrorProcess = false)
        {
            if (value)
            {
                Action<PlayFab.PlayFabError> onError = error =>
                {
                    PlayFabErrorCtrl.onError(error);
                    _linkGameCentrCallBack?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error), false);
                };
                var request = new PlayFab.ClientModels.LinkGameCenterAccountRequest { GameCenterId = IOSSupprot.Token, ForceLink = false};
                PlayFab.PlayFabClientAPI.LinkGameCenterAccount(request, result =>
                {
                    _linkGameCentrCallBack?.Invoke(true, null, false);
                }, onError);
            }
            else
            {
                _linkGameCentrCallBack?.Invoke(false, errorMessage, false);
            }
        }

        private static PlayFabCtrl.CallBackWithError _linkGoogleCallBack;

        private static PlayFabCtrl.CallBackWithError _linkVKCallBack;

        /// <summary>
        /// Reports failure through the stored Google callback in both branches and passes
        /// errorMessage on. The callback must be set, since it is invoked without a null check.
        /// </summary>
        private static void LinkWithGoogleAccount(bool value, string errorMessage, bool ignoreProcessError = false)
        {
            if (value)
            {
                Core.Debug.LogError("Доделать линк гугл акка");
                _linkGoogleCallBack.Invoke(false, errorMessage, false);
            }
            else
            {
                _linkGoogleCallBack.Invoke(false, errorMessage, false);
            }
        }

        /// <summary>
        /// Links the given user id as a PlayFab custom id without force, reporting through the
        /// passed callback.
        /// </summary>
        private static void LinkWithVkontakte(string userId, PlayFabCtrl.CallBackWithError callback)
        {
            Action<PlayFab.PlayFabError> errorCallBack = error =>
            {
                PlayFabErrorCtrl.onError(error);
                callback?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error), false);
            };
            PlayFab.PlayFabClientAPI.LinkCustomID(new PlayFab.ClientModels.LinkCustomIDRequest
            {
                CustomId = userId, ForceLink = false
            }, result =>
            {
                callback?.Invoke(true, null, false);
            }, errorCallBack);
        }

        #endregion
        #endregion
    }
}
