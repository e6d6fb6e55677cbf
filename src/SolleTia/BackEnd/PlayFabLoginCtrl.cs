/*
 * Signs a player in to PlayFab through several providers, registers new accounts, and signs out.
 * Each login path builds a provider-specific request and sends it with PlayFabClientAPI. On
 * success, LoginCallBack or RegisterCallBack stores the PlayFab id and session ticket, hands the
 * caller's callback to PlayFabAccountCtrl.UpdateAccountInfo and records a statistic; on failure,
 * ErrorLoginCallback reports the parsed error. Device-id and Google logins use their own success
 * or error handlers. LogOut clears the stored identity, notifies the other subsystems in a fixed
 * order, then raises onLogOut.
 */
using System;

using Network.Logins;
using Network.Purchases;
using UI.UGUI;

using GooglePlayGames;
using PlayFab;
using PlayFab.ClientModels;

using UnityEngine;

namespace SolleTia.BackEnd
{
    public static class PlayFabLoginCtrl
    {
        /// <summary>
        /// Raised by LogOut after the direct OnLogOut calls; PlayFabHeroRotationCtrl subscribes to
        /// it to reset its rotation state.
        /// </summary>
        public static Action onLogOut;

        public static bool IsLogged
        {
            // Reflects the SDK's own session state, not PlayFabId, which LogOut clears separately.
            get{ return PlayFabClientAPI.IsClientLoggedIn(); }
        }

        public static string SessionTicket { get; private set; }

        private static string _playFabId;
        public static string PlayFabId
        {
            get { return _playFabId; }
            // Every assignment, including the empty string on logout, is mirrored to
            // SettingsCtrl.currentUserId.
            private set
            {
                _playFabId = value;
                SettingsCtrl.currentUserId = value;
            }
        }

        /// <summary>
        /// Callback that OnGameCenterTokenGeted uses to report the outcome of a Game Center login.
        /// </summary>
        private static PlayFabCtrl.CallBackWithError _loginWithGameCentrCallBack;

        public static void LogOut(bool unlinkDevice = false)
        {
            // Setting PlayFabId to empty also clears SettingsCtrl.currentUserId.
            PlayFabId = string.Empty;
            SessionTicket = string.Empty;

            PurchaseTicketsContainer.OnLogOut();

            PlayFabAccountCtrl.OnLogOut();
            PlayFabUserNameCtrl.OnLogOut();
            PlayFabSeasonCtrl.OnLogOut();
            PlayFabBanCtrl.OnLogOut();
            PhotonChatCtrl.LogOut();
            IOSSupprot.Break();
            AndroidSupport.Break();
            EquipmentManager.OnLogOut();
            PlayFabEquipmentCtrl.OnLogOut();
            TutorialManager.OnLogout();
            UnlockableItemsManager.OnLogout();

            // onLogOut fires after all direct OnLogOut calls, and ProcessChange runs last, once
            // every subsystem has been updated.
            onLogOut?.Invoke();
            PlayFabCtrl.ProcessChange();
        }

        public static void RegisterUserToPlayFab(string userName, string email, string password, PlayFabCtrl.CallBackWithError callbackWithError)
        {
            Action<RegisterPlayFabUserResult> onSuccess = ((registerPlayFabUserResult) =>
            {
                RegisterCallBack(registerPlayFabUserResult, callbackWithError, 
                    StatisticCtrl.AccountAuthenticationType.Standart, true);
            });
            Action<PlayFabError> onError = ((playFabError) =>
            {
                ErrorLoginCallback(playFabError, callbackWithError, StatisticCtrl.AccountAuthenticationType.Standart);
            });

            // Both the username and the email are required for this request, and the username also
            // becomes the display name.
            var request = new RegisterPlayFabUserRequest()
            {
                TitleId = PlayFabSettings.TitleId,
                Username = userName,
                Email = email,
                Password = password,
                RequireBothUsernameAndEmail = true,
                DisplayName = userName
            };

            PlayFabClientAPI.RegisterPlayFabUser(request, onSuccess, onError, null);
        }

        public static void LoginWithPlayFab (string userName, string password, PlayFabCtrl.CallBackWithError callbackWithError)
        {
            Action<LoginResult> onSuccess = ((loginResult) =>
            {
                LoginCallBack(loginResult, callbackWithError, StatisticCtrl.AccountAuthenticationType.Standart);
            });
            Action<PlayFabError> onError = ((playFabError) =>
            {
                ErrorLoginCallback(playFabError, callbackWithError, StatisticCtrl.AccountAuthenticationType.Standart);
            });

            var request = new LoginWithPlayFabRequest()
            {
                TitleId = PlayFabSettings.TitleId,
                Username = userName,
                Password = password,
            };

            PlayFabClientAPI.LoginWithPlayFab(request, onSuccess, onError, null);
        }

        public static void LoginWithPlayFabGameCenter(string token, PlayFabCtrl.CallBackWithError callbackWithError, bool createAccountIfNotExist = true)
        {
            Action<LoginResult> onSuccess = ((loginResult) =>
            {
                LoginCallBack(loginResult, callbackWithError,
                    StatisticCtrl.AccountAuthenticationType.GameCenter);
            });
            Action<PlayFabError> onError = ((playFabError) =>
            {
                ErrorLoginCallback(playFabError, callbackWithError, StatisticCtrl.AccountAuthenticationType.GameCenter);
            });

            // The token is sent as the Game Center player id. With CreateAccount true, an unknown
            // player gets a new account instead of an error.
            var request = new LoginWithGameCenterRequest()
            {
                TitleId = PlayFabSettings.TitleId,
                PlayerId = token,
                CreateAccount = createAccountIfNotExist,
            };

            PlayFabClientAPI.LoginWithGameCenter(request, onSuccess, onError, null);
        }

        public static void LoginWithPlayFabAndroid(PlayFabCtrl.CallBackWithError callbackWithError, bool createAccountIfNotExist = true)
        {
            AndroidSupport.Activate();

            // Deferred so it runs only once Social.localUser is authenticated, either at once or
            // from the Authenticate callback. The server auth code is read at that moment.
            Action authenticate = (() => {

                string authCode = PlayGamesPlatform.Instance.GetServerAuthCode();

                var request = new LoginWithGoogleAccountRequest()
                {
                    TitleId = PlayFabSettings.TitleId,
                    ServerAuthCode = authCode,
                    CreateAccount = createAccountIfNotExist
                };

                Action<LoginResult> onSuccess = ((loginResult) =>
                {
                    LoginCallBack(loginResult, callbackWithError,
                        StatisticCtrl.AccountAuthenticationType.GooglPlay);
                });

                Action<PlayFabError> onError = ((playFabError) => {
                    // Errors on this path bypass ErrorLoginCallback: the message gets an ERROR:
                    // prefix, and no ProcessChange, global error handler or statistic runs.
                    callbackWithError(false, "ERROR: "+ playFabError.ErrorMessage, false);
                });

                PlayFabClientAPI.LoginWithGoogleAccount(request, onSuccess, onError, null);
            });

            // The Play Games connect metric is reported only when authentication happens here, not
            // when the user was already signed in.
            if (Social.localUser.authenticated)
            {
                authenticate();
            }
            else
            {
                Social.localUser.Authenticate((success) => {
                    if (success)
                    {
                        authenticate();
                        Core.Metrica.Metrica.ReportEventPlayGamesConnect();
                    }
                    else
                    {
                        Core.Debug.Log("GoogleLoginLog: Google Failed to Authroize your login");
                        // A Google sign-in failure reaches the caller in the same three-argument
                        // form as a PlayFab error.
                        callbackWithError(false, "Google Failed to Authroize your login", false);
                    }
                });
            }
        }
        
        public static void LoginWithPlayFabEmail(string email, string password, PlayFabCtrl.CallBackWithError callbackWithError)
        {
            Action<LoginResult> onSuccess = ((loginResult) =>
            {
                LoginCallBack(loginResult, callbackWithError, StatisticCtrl.AccountAuthenticationType.Standart);
            });
            Action<PlayFabError> onError = ((playFabError) =>
            {
                ErrorLoginCallback(playFabError, callbackWithError, StatisticCtrl.AccountAuthenticationType.Standart);
            });

            var request = new LoginWithEmailAddressRequest()
            {
                TitleId = PlayFabSettings.TitleId,
                Email = email,
                Password = password,
            };

            PlayFabClientAPI.LoginWithEmailAddress(request, onSuccess, onError, null);
        }

        public static void LoginWithGameCenter(PlayFabCtrl.CallBackWithError callBack)
        {
            // This path always fails at once; Game Center logins with a token go through
            // LoginWithPlayFabGameCenter.
            callBack(false, "Game Center work only on IOS!", false);
        }

        public static void LoginWithDeviceId(string deviceId, PlayFabCtrl.CallBackWithError callBack, bool createAccountIfNotExist = true)
        {
            Action<LoginResult> onSuccess = ((result) =>
            {
                PlayFabId = result.PlayFabId;
                SessionTicket = result.SessionTicket;

                PlayFabId = result.PlayFabId;
                SessionTicket = result.SessionTicket;

                // The device id is saved locally only after the server accepts it, and
                // UnlinkDevice later reads this stored value.
                DeviceIdController.SetCurrentDeviceId(deviceId);
                

                // Unlike the other login paths, this one passes linkDevice as false.
                PlayFabAccountCtrl.UpdateAccountInfo(callBack, false);

                if (result.NewlyCreated)
                    StatisticCtrl.AccauntCreated(StatisticCtrl.AccountAuthenticationType.DeviceId);
                else
                    StatisticCtrl.AccountLogin(StatisticCtrl.AccountAuthenticationType.DeviceId);
            });
            Action<PlayFabError> onError = ((error) =>
            {
                PlayFabErrorCtrl.onError(error);

                // The null-conditional call allows a missing callback on the error path; the
                // success path hands callBack on unchanged.
                callBack?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error), false);
                StatisticCtrl.AccountNotLogin(StatisticCtrl.AccountAuthenticationType.DeviceId);
            });

            // macOS players use the iOS device request as well. On any platform other than these
            // and Android, no request is sent and callBack is not invoked.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Core.Debug.LogPlayFab("=====IOS SPECIFIC DEVICE LOGIN");
                var iosRequest = new LoginWithIOSDeviceIDRequest()
                {
                    TitleId = PlayFabSettings.TitleId,
                    DeviceId = deviceId,
                    CreateAccount = createAccountIfNotExist
                };

                PlayFabClientAPI.LoginWithIOSDeviceID(iosRequest, onSuccess, onError, null);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                Core.Debug.LogPlayFab("=====ANDROID SPECIFIC DEVICE LOGIN");
                var androidRequest = new LoginWithAndroidDeviceIDRequest()
                {
                    TitleId = PlayFabSettings.TitleId,
                    AndroidDeviceId = deviceId,
                    CreateAccount = createAccountIfNotExist
                };

                PlayFabClientAPI.LoginWithAndroidDeviceID(androidRequest, onSuccess, onError, null);
            }
        }

        private static void LoginCallBack(LoginResult loginResult, PlayFabCtrl.CallBackWithError callBack,
            StatisticCtrl.AccountAuthenticationType statisticType, bool linkDevice = true)
        {
            // The id and ticket are stored before UpdateAccountInfo is called. callBack is not
            // invoked here but passed on with linkDevice, which defaults to true for these paths.
            PlayFabId = loginResult.PlayFabId;
            SessionTicket = loginResult.SessionTicket;
            
            PlayFabAccountCtrl.UpdateAccountInfo(callBack, linkDevice);

            // NewlyCreated separates logins that created an account, possible when CreateAccount
            // is true, from returning ones for the statistic.
            if (loginResult.NewlyCreated)
                StatisticCtrl.AccauntCreated(statisticType);
            else
                StatisticCtrl.AccountLogin(statisticType);
        }

        private static void RegisterCallBack(RegisterPlayFabUserResult registerPlayFabUserResult,
            PlayFabCtrl.CallBackWithError callBack,
            StatisticCtrl.AccountAuthenticationType statisticType, bool linkDevice = true)
        {
            PlayFabId = registerPlayFabUserResult.PlayFabId;
            SessionTicket = registerPlayFabUserResult.SessionTicket;

            PlayFabAccountCtrl.UpdateAccountInfo(callBack, linkDevice);

            // Registration always counts as a new account, so no NewlyCreated check is made here.
            StatisticCtrl.AccauntCreated(statisticType);
        }

        private static void ErrorLoginCallback(PlayFabError playFabError, PlayFabCtrl.CallBackWithError callbackWithError,
            StatisticCtrl.AccountAuthenticationType statisticType)
        {
           // The caller is told first, and ProcessChange runs for every login error.
           callbackWithError(false, PlayFabErrorCtrl.ParsePlayFabError(playFabError), false);
           PlayFabCtrl.ProcessChange();

            // These four error codes stop here, skipping both the global error handler and the
            // AccountNotLogin statistic.
            if (playFabError.Error == PlayFabErrorCode.InvalidParams ||
                playFabError.Error == PlayFabErrorCode.AccountNotFound ||
                playFabError.Error == PlayFabErrorCode.AccountBanned ||
                playFabError.Error == PlayFabErrorCode.AccountDeleted)
                return;

            PlayFabErrorCtrl.onError(playFabError);
            StatisticCtrl.AccountNotLogin(statisticType);
        }


        private static void UnlinkDevice()
        {
            // The id is read, then cleared locally before the server call, so it stays cleared
            // even if the unlink request fails.
            string currentDeviceId = DeviceIdController.GetCurrentDeviceId();
            DeviceIdController.ClearCurrentDeviceId();
            Action<PlayFabError> onError = ((error) => {
                PlayFabErrorCtrl.onError(error);
            });

            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                UnlinkIOSDeviceIDRequest request = new UnlinkIOSDeviceIDRequest()
                {
                    DeviceId = currentDeviceId
                };

                // Success needs no handling; failures go only to PlayFabErrorCtrl.onError.
                PlayFabClientAPI.UnlinkIOSDeviceID(request, (result) => {}, onError, null);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                UnlinkAndroidDeviceIDRequest request = new UnlinkAndroidDeviceIDRequest()
                {
                    AndroidDeviceId = currentDeviceId
                };

                PlayFabClientAPI.UnlinkAndroidDeviceID(request, (result) => { }, onError, null);
            }
        }

        /// <summary>
        /// Its parameters match PlayFabCtrl.CallBackWithError, so it can serve as the callback for
        /// a Game Center token request.
        /// </summary>
        private static void OnGameCenterTokenGeted(bool value, string errorMessage, bool ignoreErrorProcess = false)
        {
            if (value)
            {
                // On success, the stored callback is forwarded, so the caller receives the PlayFab
                // login result rather than the token result.
                LoginWithPlayFabGameCenter(IOSSupprot.Token, _loginWithGameCentrCallBack);
            }
            else if (_loginWithGameCentrCallBack != null)
            {
                // A failure is reported, and counted as AccountNotLogin, only when a callback was
                // stored.
                _loginWithGameCentrCallBack(false, errorMessage, false);
                StatisticCtrl.AccountNotLogin(StatisticCtrl.AccountAuthenticationType.GameCenter);
            }
        }
    }
}
