/*
 * Turns a PlayFabError into a message and logs it. ParsePlayFabError maps known error codes to
 * localized strings and falls back to the error's own text, and onError passes the result through
 * AddDebugMessage to the PlayFab log. The equipment saves and loads route their failures through
 * onError.
 */
using PlayFab;

namespace SolleTia.BackEnd
{
    public static class PlayFabErrorCtrl
    {
        private const bool LOG_ERRORS = true;
        private const bool LOG_LOGS = false;

        /// <summary>
        /// Returns a localized string for the listed codes. Any other code gets error.ToString(),
        /// as do the two conditional cases when their test fails.
        /// </summary>
        public static string ParsePlayFabError(PlayFabError error)
        {
            switch (error.Error)
            {
                case PlayFabErrorCode.NameNotAvailable:
                    return UI.UGUI.Localization.Get("playfab_error_display_name_not_available");
                case PlayFabErrorCode.InvalidUsernameOrPassword:
                    return UI.UGUI.Localization.Get("playfab_error_invalid_username_password");
                case PlayFabErrorCode.LinkedDeviceAlreadyClaimed:
                    return UI.UGUI.Localization.Get("playfab_error_device_already_claimed");
                case PlayFabErrorCode.DeviceAlreadyLinked:
                    return UI.UGUI.Localization.Get("playfab_error_device_already_linked");
                case PlayFabErrorCode.LinkedIdentifierAlreadyClaimed:
                    return UI.UGUI.Localization.Get("playfab_error_identifier_already_claimed");
                case PlayFabErrorCode.LinkedAccountAlreadyClaimed:
                    return UI.UGUI.Localization.Get("playfab_error_account_already_claimed");
                case PlayFabErrorCode.AccountAlreadyLinked:
                    return UI.UGUI.Localization.Get("playfab_error_account_already_linked");
                case PlayFabErrorCode.AccountBanned:
                    return UI.UGUI.Localization.Get("playfab_error_account_banned");
                case PlayFabErrorCode.InvalidGoogleToken:
                    return UI.UGUI.Localization.Get("playfab_error_invalid_google_token");
                case PlayFabErrorCode.AccountNotLinked:
                    return UI.UGUI.Localization.Get("playfab_error_account_not_linked");
                case PlayFabErrorCode.AccountNotFound:
                    return UI.UGUI.Localization.Get("playfab_error_account_not_found");
                case PlayFabErrorCode.DeviceNotLinked:
                    return UI.UGUI.Localization.Get("playfab_error_device_not_linked");
                case PlayFabErrorCode.EmailAddressNotAvailable:
                    return UI.UGUI.Localization.Get("playfab_error_email_not_available");
                case PlayFabErrorCode.ServiceUnavailable:
                    // Localized only when the HTTP code is 400; other service-unavailable errors
                    // fall through to the default text.
                    if (error.HttpCode == 400)
                        return UI.UGUI.Localization.Get("disconnection_alert_message");
                    else break;
                case PlayFabErrorCode.InvalidParams:
                    // Parameter errors naming Password or Username reuse the invalid credentials
                    // message. ErrorDetails can be null, so it is checked first.
                    if (error.ErrorDetails != null &&
                        (error.ErrorDetails.ContainsKey("Password") || error.ErrorDetails.ContainsKey("Username")))
                        return UI.UGUI.Localization.Get("playfab_error_invalid_username_password");
                    break;
            }

            return error.ToString();

        }

        public static void onError(PlayFabError error)
        {
            // A banned account is written as an ordinary log line, while every other code goes to
            // the error log.
            if (error.Error == PlayFabErrorCode.AccountBanned)
            {
                Core.Debug.LogPlayFab(AddDebugMessage(ParsePlayFabError(error)));
            }
            else
            {
                Core.Debug.LogErrorPlayFab(AddDebugMessage(ParsePlayFabError(error)));
            }
        }

        /// <summary>
        /// Passes the message through untouched. Because onError wraps every message with it, text
        /// added here would appear in both log calls.
        /// </summary>
        public static string AddDebugMessage(string message)
        {

            return message;
        }
    }
}
