// Stand-in for the PlayFab client SDK (PlayFab.ClientModels): account, login and player data models.
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    // ---- account info ----

    /// <summary>
    /// Part of the back end's answers: UserTitleInfo.
    /// </summary>
    public class UserTitleInfo
    {
        public string DisplayName;
        public DateTime Created;
    }

    /// <summary>
    /// Part of the back end's answers: UserFacebookInfo.
    /// </summary>
    public class UserFacebookInfo
    {
    }

    /// <summary>
    /// Part of the back end's answers: UserAndroidDeviceInfo.
    /// </summary>
    public class UserAndroidDeviceInfo
    {
        public string AndroidDeviceId;
    }

    /// <summary>
    /// Part of the back end's answers: UserIosDeviceInfo.
    /// </summary>
    public class UserIosDeviceInfo
    {
        public string IosDeviceId;
    }

    /// <summary>
    /// Part of the back end's answers: UserCustomIdInfo.
    /// </summary>
    public class UserCustomIdInfo
    {
        public string CustomId;
    }

    /// <summary>
    /// Part of the back end's answers: UserGoogleInfo.
    /// </summary>
    public class UserGoogleInfo
    {
    }

    /// <summary>
    /// Part of the back end's answers: UserGameCenterInfo.
    /// </summary>
    public class UserGameCenterInfo
    {
        public string GameCenterId;
    }

    /// <summary>
    /// A player's account and the ids linked to it; a part is null when nothing of that kind is linked.
    /// </summary>
    public class UserAccountInfo
    {
        public string PlayFabId;
        public DateTime Created;
        public string Username;
        public UserTitleInfo TitleInfo;
        public UserAndroidDeviceInfo AndroidDeviceInfo;
        public UserIosDeviceInfo IosDeviceInfo;
        public UserCustomIdInfo CustomIdInfo;
        public UserGoogleInfo GoogleInfo;
        public UserFacebookInfo FacebookInfo;
        public UserGameCenterInfo GameCenterInfo;
    }

    /// <summary>
    /// Parameters of a GetAccountInfo call.
    /// </summary>
    public class GetAccountInfoRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public string Username;
        public string TitleDisplayName;
    }

    /// <summary>
    /// Answer of a GetAccountInfo call.
    /// </summary>
    public class GetAccountInfoResult : PlayFabResultCommon
    {
        public UserAccountInfo AccountInfo;
    }

    // ---- login and registration ----

    /// <summary>
    /// Answer of every login call.
    /// </summary>
    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public string SessionTicket;
        public bool NewlyCreated;
    }

    /// <summary>
    /// Parameters of a LoginWithAndroidDeviceID call.
    /// </summary>
    public class LoginWithAndroidDeviceIDRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string AndroidDeviceId;
        public bool? CreateAccount;
    }

    /// <summary>
    /// Parameters of a LoginWithIOSDeviceID call.
    /// </summary>
    public class LoginWithIOSDeviceIDRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string DeviceId;
        public bool? CreateAccount;
    }

    /// <summary>
    /// Parameters of a LoginWithGameCenter call.
    /// </summary>
    public class LoginWithGameCenterRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string PlayerId;
        public bool? CreateAccount;
    }

    /// <summary>
    /// Parameters of a LoginWithGoogleAccount call.
    /// </summary>
    public class LoginWithGoogleAccountRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string ServerAuthCode;
        public bool? CreateAccount;
    }

    /// <summary>
    /// Parameters of a LoginWithPlayFab call.
    /// </summary>
    public class LoginWithPlayFabRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string Username;
        public string Password;
    }

    /// <summary>
    /// Parameters of a LoginWithEmailAddress call.
    /// </summary>
    public class LoginWithEmailAddressRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string Email;
        public string Password;
    }

    /// <summary>
    /// Parameters of a RegisterPlayFabUser call.
    /// </summary>
    public class RegisterPlayFabUserRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string Username;
        public string Email;
        public string Password;
        public bool? RequireBothUsernameAndEmail;
        public string DisplayName;
    }

    /// <summary>
    /// Answer of a RegisterPlayFabUser call.
    /// </summary>
    public class RegisterPlayFabUserResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public string SessionTicket;
        public string Username;
    }

    /// <summary>
    /// Parameters of a AddUsernamePassword call.
    /// </summary>
    public class AddUsernamePasswordRequest : PlayFabRequestCommon
    {
        public string Username;
        public string Email;
        public string Password;
    }

    /// <summary>
    /// Answer of a AddUsernamePassword call.
    /// </summary>
    public class AddUsernamePasswordResult : PlayFabResultCommon
    {
        public string Username;
    }

    /// <summary>
    /// Parameters of a SendAccountRecoveryEmail call.
    /// </summary>
    public class SendAccountRecoveryEmailRequest : PlayFabRequestCommon
    {
        public string Email;
        public string TitleId;
    }

    /// <summary>
    /// Answer of a SendAccountRecoveryEmail call.
    /// </summary>
    public class SendAccountRecoveryEmailResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Parameters of a UpdateUserTitleDisplayName call.
    /// </summary>
    public class UpdateUserTitleDisplayNameRequest : PlayFabRequestCommon
    {
        public string DisplayName;
    }

    /// <summary>
    /// Answer of a UpdateUserTitleDisplayName call.
    /// </summary>
    public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon
    {
        public string DisplayName;
    }

    // ---- linked accounts ----

    /// <summary>
    /// Parameters of a LinkAndroidDeviceID call.
    /// </summary>
    public class LinkAndroidDeviceIDRequest : PlayFabRequestCommon
    {
        public string AndroidDeviceId;
        public bool? ForceLink;
    }

    /// <summary>
    /// Answer of a LinkAndroidDeviceID call.
    /// </summary>
    public class LinkAndroidDeviceIDResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Parameters of a LinkIOSDeviceID call.
    /// </summary>
    public class LinkIOSDeviceIDRequest : PlayFabRequestCommon
    {
        public string DeviceId;
        public bool? ForceLink;
    }

    /// <summary>
    /// Answer of a LinkIOSDeviceID call.
    /// </summary>
    public class LinkIOSDeviceIDResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Parameters of a LinkCustomID call.
    /// </summary>
    public class LinkCustomIDRequest : PlayFabRequestCommon
    {
        public string CustomId;
        public bool? ForceLink;
    }

    /// <summary>
    /// Answer of a LinkCustomID call.
    /// </summary>
    public class LinkCustomIDResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Parameters of a LinkGoogleAccount call.
    /// </summary>
    public class LinkGoogleAccountRequest : PlayFabRequestCommon
    {
        public string ServerAuthCode;
        public bool? ForceLink;
    }

    /// <summary>
    /// Answer of a LinkGoogleAccount call.
    /// </summary>
    public class LinkGoogleAccountResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Parameters of a LinkGameCenterAccount call.
    /// </summary>
    public class LinkGameCenterAccountRequest : PlayFabRequestCommon
    {
        public string GameCenterId;
        public bool? ForceLink;
    }

    /// <summary>
    /// Answer of a LinkGameCenterAccount call.
    /// </summary>
    public class LinkGameCenterAccountResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Parameters of a UnlinkAndroidDeviceID call.
    /// </summary>
    public class UnlinkAndroidDeviceIDRequest : PlayFabRequestCommon
    {
        public string AndroidDeviceId;
    }

    /// <summary>
    /// Answer of a UnlinkAndroidDeviceID call.
    /// </summary>
    public class UnlinkAndroidDeviceIDResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Parameters of a UnlinkIOSDeviceID call.
    /// </summary>
    public class UnlinkIOSDeviceIDRequest : PlayFabRequestCommon
    {
        public string DeviceId;
    }

    /// <summary>
    /// Answer of a UnlinkIOSDeviceID call.
    /// </summary>
    public class UnlinkIOSDeviceIDResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Parameters of a UnlinkGoogleAccount call.
    /// </summary>
    public class UnlinkGoogleAccountRequest : PlayFabRequestCommon
    {
    }

    /// <summary>
    /// Answer of a UnlinkGoogleAccount call.
    /// </summary>
    public class UnlinkGoogleAccountResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Parameters of a UnlinkGameCenterAccount call.
    /// </summary>
    public class UnlinkGameCenterAccountRequest : PlayFabRequestCommon
    {
    }

    /// <summary>
    /// Answer of a UnlinkGameCenterAccount call.
    /// </summary>
    public class UnlinkGameCenterAccountResult : PlayFabResultCommon
    {
    }

    // ---- user data ----

    /// <summary>
    /// Parameters of a GetUserData call.
    /// </summary>
    public class GetUserDataRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public List<string> Keys;
    }

    /// <summary>
    /// Answer of a GetUserData call.
    /// </summary>
    public class GetUserDataResult : PlayFabResultCommon
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    /// <summary>
    /// Parameters of a UpdateUserData call.
    /// </summary>
    public class UpdateUserDataRequest : PlayFabRequestCommon
    {
        public Dictionary<string, string> Data;
        public List<string> KeysToRemove;
        public UserDataPermission? Permission;
    }

    /// <summary>
    /// Answer of a UpdateUserData call.
    /// </summary>
    public class UpdateUserDataResult : PlayFabResultCommon
    {
    }

    // ---- combined info ----

    /// <summary>
    /// Part of the back end's answers: StatisticValue.
    /// </summary>
    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    /// <summary>
    /// Part of the back end's answers: GetPlayerCombinedInfoRequestParams.
    /// </summary>
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserVirtualCurrency;
        public bool GetUserData;
        public bool GetUserReadOnlyData;
        public bool GetPlayerStatistics;
        public bool GetPlayerProfile;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    /// <summary>
    /// Part of the back end's answers: GetPlayerCombinedInfoResultPayload.
    /// </summary>
    public class GetPlayerCombinedInfoResultPayload
    {
        public Dictionary<string, int> UserVirtualCurrency;
        public Dictionary<string, UserDataRecord> UserData;
        public Dictionary<string, UserDataRecord> UserReadOnlyData;
        public List<StatisticValue> PlayerStatistics;
        public PlayerProfileModel PlayerProfile;
    }

    /// <summary>
    /// Parameters of a GetPlayerCombinedInfo call.
    /// </summary>
    public class GetPlayerCombinedInfoRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    /// <summary>
    /// Answer of a GetPlayerCombinedInfo call.
    /// </summary>
    public class GetPlayerCombinedInfoResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    /// <summary>
    /// Part of the back end's answers: GetSegmentResult.
    /// </summary>
    public class GetSegmentResult
    {
        public string Name;
    }

    /// <summary>
    /// Parameters of a GetPlayerSegments call.
    /// </summary>
    public class GetPlayerSegmentsRequest : PlayFabRequestCommon
    {
    }

    /// <summary>
    /// Answer of a GetPlayerSegments call.
    /// </summary>
    public class GetPlayerSegmentsResult : PlayFabResultCommon
    {
        public List<GetSegmentResult> Segments;
    }

    // ---- statistics and leaderboards ----

    /// <summary>
    /// Parameters of a GetPlayerStatistics call.
    /// </summary>
    public class GetPlayerStatisticsRequest : PlayFabRequestCommon
    {
        public List<string> StatisticNames;
    }

    /// <summary>
    /// Answer of a GetPlayerStatistics call.
    /// </summary>
    public class GetPlayerStatisticsResult : PlayFabResultCommon
    {
        public List<StatisticValue> Statistics;
    }

    /// <summary>
    /// Part of the back end's answers: PlayerLeaderboardEntry.
    /// </summary>
    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
        public PlayerProfileModel Profile;
    }

    /// <summary>
    /// Parameters of a GetLeaderboard call.
    /// </summary>
    public class GetLeaderboardRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
    }

    /// <summary>
    /// Answer of a GetLeaderboard call.
    /// </summary>
    public class GetLeaderboardResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    /// <summary>
    /// Parameters of a GetLeaderboardAroundPlayer call.
    /// </summary>
    public class GetLeaderboardAroundPlayerRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public string StatisticName;
        public int? MaxResultsCount;
    }

    /// <summary>
    /// Answer of a GetLeaderboardAroundPlayer call.
    /// </summary>
    public class GetLeaderboardAroundPlayerResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    /// <summary>
    /// Parameters of a GetFriendLeaderboard call.
    /// </summary>
    public class GetFriendLeaderboardRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
    }

    /// <summary>
    /// Parameters of a GetFriendLeaderboardAroundPlayer call.
    /// </summary>
    public class GetFriendLeaderboardAroundPlayerRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public string StatisticName;
        public int? MaxResultsCount;
    }

    /// <summary>
    /// Answer of a GetFriendLeaderboardAroundPlayer call.
    /// </summary>
    public class GetFriendLeaderboardAroundPlayerResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    // ---- friends and shared groups ----

    /// <summary>
    /// Part of the back end's answers: FriendInfo.
    /// </summary>
    public class FriendInfo
    {
        public string FriendPlayFabId;
        public string Username;
        public string TitleDisplayName;
        public List<string> Tags;
        public PlayerProfileModel Profile;
    }

    /// <summary>
    /// Parameters of a GetFriendsList call.
    /// </summary>
    public class GetFriendsListRequest : PlayFabRequestCommon
    {
    }

    /// <summary>
    /// Answer of a GetFriendsList call.
    /// </summary>
    public class GetFriendsListResult : PlayFabResultCommon
    {
        public List<FriendInfo> Friends;
    }

    /// <summary>
    /// Parameters of a RemoveFriend call.
    /// </summary>
    public class RemoveFriendRequest : PlayFabRequestCommon
    {
        public string FriendPlayFabId;
    }

    /// <summary>
    /// Answer of a RemoveFriend call.
    /// </summary>
    public class RemoveFriendResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Part of the back end's answers: SharedGroupDataRecord.
    /// </summary>
    public class SharedGroupDataRecord
    {
        public string Value;
    }

    /// <summary>
    /// Parameters of a GetSharedGroupData call.
    /// </summary>
    public class GetSharedGroupDataRequest : PlayFabRequestCommon
    {
        public string SharedGroupId;
        public List<string> Keys;
    }

    /// <summary>
    /// Answer of a GetSharedGroupData call.
    /// </summary>
    public class GetSharedGroupDataResult : PlayFabResultCommon
    {
        public Dictionary<string, SharedGroupDataRecord> Data;
        public List<string> Members;
    }
}
