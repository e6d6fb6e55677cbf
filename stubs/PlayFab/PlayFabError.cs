// Stand-in for the PlayFab client SDK (PlayFab.PlayFabError, PlayFabErrorCode): the error a call answers with.
using System.Collections.Generic;
using System.Text;

namespace PlayFab
{
    /// <summary>
    /// Error codes the back end answers with; the names the game checks and those the stand-in gives.
    /// </summary>
    public enum PlayFabErrorCode
    {
        Success = 0,
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountBanned = 1002,
        InvalidUsernameOrPassword = 1003,
        EmailAddressNotAvailable = 1006,
        UsernameNotAvailable = 1009,
        AccountAlreadyLinked = 1011,
        LinkedAccountAlreadyClaimed = 1012,
        AccountNotLinked = 1014,
        InvalidReceipt = 1019,
        ReceiptAlreadyUsed = 1020,
        InvalidCurrencyCode = 1039,
        InvalidVirtualCurrency = 1042,
        ItemNotFound = 1047,
        NameNotAvailable = 1058,
        InsufficientFunds = 1059,
        InvalidBundleID = 1062,
        NotAuthenticated = 1074,
        WrongVirtualCurrency = 1075,
        WrongPrice = 1076,
        NoRemainingUses = 1077,
        InvalidSharedGroupId = 1088,
        CouponCodeNotFound = 1110,
        CouponAlreadyRedeemed = 1111,
        DeviceAlreadyLinked = 1116,
        DeviceNotLinked = 1117,
        ServiceUnavailable = 1123,
        InvalidGoogleToken = 1125,
        GoogleAPIServiceUnavailable = 1126,
        GoogleAPIServiceUnknownError = 1127,
        NoMatchingCatalogItemForReceipt = 1128,
        ReceiptContainsMultipleInAppItems = 1129,
        ReceiptDoesNotContainInAppItems = 1130,
        ReceiptCancelled = 1131,
        NoRealMoneyPriceForCatalogItem = 1134,
        GameFull = 1147,
        LinkedDeviceAlreadyClaimed = 1152,
        AccountDeleted = 1186,
        LinkedIdentifierAlreadyClaimed = 1187,
        MissingTitleGoogleProperties = 1201,
        CouldNotConnectToLobby = 1250,
        GameServerComponentIsNotContinueGameProcessNow = 1251,
        DownstreamServiceUnavailable = 1330
    }

    /// <summary>
    /// What an error callback receives.
    /// </summary>
    public class PlayFabError
    {
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
        public object CustomData;

        /// <summary>
        /// The message followed by each detail line, as the SDK reports it.
        /// </summary>
        public string GenerateErrorReport()
        {
            var report = new StringBuilder(ErrorMessage);
            if (ErrorDetails != null)
            {
                foreach (var pair in ErrorDetails)
                {
                    foreach (var message in pair.Value)
                    {
                        report.Append('\n').Append(pair.Key).Append(": ").Append(message);
                    }
                }
            }
            return report.ToString();
        }

        /// <summary>
        /// The error report, as it is logged and shown.
        /// </summary>
        public override string ToString()
        {
            return GenerateErrorReport();
        }
    }
}
