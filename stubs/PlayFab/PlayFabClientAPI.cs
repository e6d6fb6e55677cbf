// Stand-in for the PlayFab client SDK (PlayFab.PlayFabClientAPI): each call answers through its callbacks on a later frame, from the store (PlayFab.Internal.PlayFabStandIn).
using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using PlayFab.ClientModels;
using PlayFab.Internal;
using PlayFab.SharedModels;

namespace PlayFab
{
    /// <summary>
    /// The client calls of the back end. Each call is done on the store when it is made; its answer
    /// comes on the next frame, as the SDK's web requests answer (see Deliver).
    /// </summary>
    public static class PlayFabClientAPI
    {
        /// <summary>
        /// Every call here ignores its extraHeaders argument; the SDK adds those headers to its web
        /// request, but nothing goes over the network in this stub.
        /// </summary>
        private const int BadRequest = 400;

        public static bool IsClientLoggedIn()
        {
            return PlayFabStandIn.Current != null;
        }

        // ---- login and registration ----

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LoginWithId(request.AndroidDeviceId, a => a.AndroidDeviceId, (a, id) => a.AndroidDeviceId = id, request.CreateAccount, resultCallback, errorCallback, customData);
        }

        public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LoginWithId(request.DeviceId, a => a.IosDeviceId, (a, id) => a.IosDeviceId = id, request.CreateAccount, resultCallback, errorCallback, customData);
        }

        public static void LoginWithGameCenter(LoginWithGameCenterRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LoginWithId(request.PlayerId, a => a.GameCenterId, (a, id) => a.GameCenterId = id, request.CreateAccount, resultCallback, errorCallback, customData);
        }

        /// <summary>
        /// The stand-in takes the server auth code as the Google id it stands for.
        /// </summary>
        public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (string.IsNullOrEmpty(request.ServerAuthCode))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidGoogleToken, "Invalid Google token", customData);
                return;
            }
            LoginWithId(request.ServerAuthCode, a => a.GoogleId, (a, id) => a.GoogleId = id, request.CreateAccount, resultCallback, errorCallback, customData);
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = string.IsNullOrEmpty(request.Username) ? null : PlayFabStandIn.Find(a => SameName(a.Username, request.Username));
            LoginWithPassword(account, request.Password, resultCallback, errorCallback, customData);
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = string.IsNullOrEmpty(request.Email) ? null : PlayFabStandIn.Find(a => SameName(a.Email, request.Email));
            LoginWithPassword(account, request.Password, resultCallback, errorCallback, customData);
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var details = new Dictionary<string, List<string>>();
            bool bothRequired = request.RequireBothUsernameAndEmail ?? true;
            // Only the lower bound of the password rule is checked here, so a password over 100
            // characters is accepted, even though the error text states that limit.
            if (string.IsNullOrEmpty(request.Username) && (bothRequired || string.IsNullOrEmpty(request.Email)))
            {
                details["Username"] = new List<string> { "The Username field is required." };
            }
            if (string.IsNullOrEmpty(request.Email) && bothRequired)
            {
                details["Email"] = new List<string> { "The Email field is required." };
            }
            if (string.IsNullOrEmpty(request.Password) || request.Password.Length < 6)
            {
                details["Password"] = new List<string> { "Password must be between 6 and 100 characters." };
            }
            if (details.Count > 0)
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "Invalid input parameters", customData, details);
                return;
            }
            if (!CheckNamesFree(null, request.Username, request.Email, request.DisplayName, errorCallback, customData))
            {
                return;
            }

            var account = PlayFabStandIn.CreateAccount();
            account.Username = request.Username;
            account.Email = request.Email;
            account.Password = request.Password;
            account.DisplayName = request.DisplayName;
            SignIn(account);
            Answer(resultCallback, new RegisterPlayFabUserResult
            {
                PlayFabId = account.PlayFabId, SessionTicket = Ticket(account), Username = account.Username
            }, request, customData);
        }

        public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(request.Username) || string.IsNullOrEmpty(request.Email) || string.IsNullOrEmpty(request.Password) || request.Password.Length < 6)
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "Invalid input parameters", customData);
                return;
            }
            if (account.Username != null)
            {
                Fail(errorCallback, PlayFabErrorCode.AccountAlreadyLinked, "The account already has a username", customData);
                return;
            }
            if (!CheckNamesFree(account, request.Username, request.Email, null, errorCallback, customData))
            {
                return;
            }
            account.Username = request.Username;
            account.Email = request.Email;
            account.Password = request.Password;
            Answer(resultCallback, new AddUsernamePasswordResult { Username = account.Username }, request, customData);
        }

        /// <summary>
        /// No mail is sent; an address that no account has is refused.
        /// </summary>
        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (string.IsNullOrEmpty(request.Email) || PlayFabStandIn.Find(a => SameName(a.Email, request.Email)) == null)
            {
                Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found", customData);
                return;
            }
            Answer(resultCallback, new SendAccountRecoveryEmailResult(), request, customData);
        }

        // ---- account info ----

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var current = SignedIn(errorCallback, customData);
            if (current == null)
            {
                return;
            }
            PlayFabStandIn.Account account = current;
            // The request's Email field is not read in this stub, so a lookup by Email alone
            // returns the caller's own account, not the account with that address.
            if (!string.IsNullOrEmpty(request.PlayFabId))
            {
                account = PlayFabStandIn.FindById(request.PlayFabId);
            }
            else if (!string.IsNullOrEmpty(request.Username))
            {
                account = PlayFabStandIn.Find(a => SameName(a.Username, request.Username));
            }
            else if (!string.IsNullOrEmpty(request.TitleDisplayName))
            {
                account = PlayFabStandIn.Find(a => SameName(a.DisplayName, request.TitleDisplayName));
            }
            if (account == null)
            {
                Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found", customData);
                return;
            }
            Answer(resultCallback, new GetAccountInfoResult { AccountInfo = AccountInfo(account) }, request, customData);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(request.DisplayName) || request.DisplayName.Length < 3 || request.DisplayName.Length > 25)
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "Invalid input parameters", customData,
                    new Dictionary<string, List<string>> { { "DisplayName", new List<string> { "DisplayName must be between 3 and 25 characters." } } });
                return;
            }
            if (!CheckNamesFree(account, null, null, request.DisplayName, errorCallback, customData))
            {
                return;
            }
            account.DisplayName = request.DisplayName;
            Answer(resultCallback, new UpdateUserTitleDisplayNameResult { DisplayName = account.DisplayName }, request, customData);
        }

        // ---- linked accounts ----

        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<LinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Link(request.AndroidDeviceId, request.ForceLink, a => a.AndroidDeviceId, (a, id) => a.AndroidDeviceId = id, PlayFabErrorCode.LinkedDeviceAlreadyClaimed, PlayFabErrorCode.DeviceAlreadyLinked, resultCallback, new LinkAndroidDeviceIDResult(), request, errorCallback, customData);
        }

        public static void LinkIOSDeviceID(LinkIOSDeviceIDRequest request, Action<LinkIOSDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Link(request.DeviceId, request.ForceLink, a => a.IosDeviceId, (a, id) => a.IosDeviceId = id, PlayFabErrorCode.LinkedDeviceAlreadyClaimed, PlayFabErrorCode.DeviceAlreadyLinked, resultCallback, new LinkIOSDeviceIDResult(), request, errorCallback, customData);
        }

        public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Link(request.CustomId, request.ForceLink, a => a.CustomId, (a, id) => a.CustomId = id, PlayFabErrorCode.LinkedIdentifierAlreadyClaimed, PlayFabErrorCode.AccountAlreadyLinked, resultCallback, new LinkCustomIDResult(), request, errorCallback, customData);
        }

        /// <summary>
        /// The stand-in takes the server auth code as the Google id it stands for.
        /// </summary>
        public static void LinkGoogleAccount(LinkGoogleAccountRequest request, Action<LinkGoogleAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (string.IsNullOrEmpty(request.ServerAuthCode))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidGoogleToken, "Invalid Google token", customData);
                return;
            }
            Link(request.ServerAuthCode, request.ForceLink, a => a.GoogleId, (a, id) => a.GoogleId = id, PlayFabErrorCode.LinkedAccountAlreadyClaimed, PlayFabErrorCode.AccountAlreadyLinked, resultCallback, new LinkGoogleAccountResult(), request, errorCallback, customData);
        }

        public static void LinkGameCenterAccount(LinkGameCenterAccountRequest request, Action<LinkGameCenterAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Link(request.GameCenterId, request.ForceLink, a => a.GameCenterId, (a, id) => a.GameCenterId = id, PlayFabErrorCode.LinkedAccountAlreadyClaimed, PlayFabErrorCode.AccountAlreadyLinked, resultCallback, new LinkGameCenterAccountResult(), request, errorCallback, customData);
        }

        public static void UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest request, Action<UnlinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Unlink(request.AndroidDeviceId, a => a.AndroidDeviceId, (a, id) => a.AndroidDeviceId = id, PlayFabErrorCode.DeviceNotLinked, resultCallback, new UnlinkAndroidDeviceIDResult(), request, errorCallback, customData);
        }

        public static void UnlinkIOSDeviceID(UnlinkIOSDeviceIDRequest request, Action<UnlinkIOSDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Unlink(request.DeviceId, a => a.IosDeviceId, (a, id) => a.IosDeviceId = id, PlayFabErrorCode.DeviceNotLinked, resultCallback, new UnlinkIOSDeviceIDResult(), request, errorCallback, customData);
        }

        public static void UnlinkGoogleAccount(UnlinkGoogleAccountRequest request, Action<UnlinkGoogleAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Unlink(null, a => a.GoogleId, (a, id) => a.GoogleId = id, PlayFabErrorCode.AccountNotLinked, resultCallback, new UnlinkGoogleAccountResult(), request, errorCallback, customData);
        }

        public static void UnlinkGameCenterAccount(UnlinkGameCenterAccountRequest request, Action<UnlinkGameCenterAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Unlink(null, a => a.GameCenterId, (a, id) => a.GameCenterId = id, PlayFabErrorCode.AccountNotLinked, resultCallback, new UnlinkGameCenterAccountResult(), request, errorCallback, customData);
        }

        // ---- player data ----

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var current = SignedIn(errorCallback, customData);
            if (current == null)
            {
                return;
            }
            var account = string.IsNullOrEmpty(request.PlayFabId) ? current : PlayFabStandIn.FindById(request.PlayFabId);
            if (account == null)
            {
                Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found", customData);
                return;
            }
            Answer(resultCallback, new GetUserDataResult { Data = Records(account.Data, request.Keys, account != current) }, request, customData);
        }

        /// <summary>
        /// Writes the given keys (a null value removes the key) and removes KeysToRemove.
        /// </summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            if (request.Data != null)
            {
                foreach (var pair in request.Data)
                {
                    if (pair.Value == null)
                    {
                        account.Data.Remove(pair.Key);
                        continue;
                    }
                    account.Data[pair.Key] = new UserDataRecord
                    {
                        Value = pair.Value, Permission = request.Permission ?? UserDataPermission.Private
                    };
                }
            }
            if (request.KeysToRemove != null)
            {
                foreach (var key in request.KeysToRemove)
                {
                    account.Data.Remove(key);
                }
            }
            Answer(resultCallback, new UpdateUserDataResult(), request, customData);
        }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var current = SignedIn(errorCallback, customData);
            if (current == null)
            {
                return;
            }
            var account = string.IsNullOrEmpty(request.PlayFabId) ? current : PlayFabStandIn.FindById(request.PlayFabId);
            if (account == null)
            {
                Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found", customData);
                return;
            }
            // Only five of the request flags are honoured here; others, such as GetUserInventory
            // or GetTitleData, leave their payload fields null, whereas the service fills them.
            var ask = request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams();
            var payload = new GetPlayerCombinedInfoResultPayload();
            if (ask.GetUserVirtualCurrency)
            {
                payload.UserVirtualCurrency = new Dictionary<string, int>(account.VirtualCurrency);
            }
            if (ask.GetUserData)
            {
                payload.UserData = Records(account.Data, null, account != current);
            }
            if (ask.GetUserReadOnlyData)
            {
                payload.UserReadOnlyData = Records(account.ReadOnlyData, null, account != current);
            }
            if (ask.GetPlayerStatistics)
            {
                payload.PlayerStatistics = Statistics(account, null);
            }
            if (ask.GetPlayerProfile)
            {
                payload.PlayerProfile = Profile(account);
            }
            Answer(resultCallback, new GetPlayerCombinedInfoResult { PlayFabId = account.PlayFabId, InfoResultPayload = payload }, request, customData);
        }

        /// <summary>
        /// The stand-in keeps no segments, so a player is in none.
        /// </summary>
        public static void GetPlayerSegments(GetPlayerSegmentsRequest request, Action<GetPlayerSegmentsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (SignedIn(errorCallback, customData) == null)
            {
                return;
            }
            Answer(resultCallback, new GetPlayerSegmentsResult { Segments = new List<GetSegmentResult>() }, request, customData);
        }

        // ---- statistics and leaderboards ----

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            Answer(resultCallback, new GetPlayerStatisticsResult { Statistics = Statistics(account, request.StatisticNames) }, request, customData);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (SignedIn(errorCallback, customData) == null)
            {
                return;
            }
            var board = Leaderboard(PlayFabStandIn.Accounts, request.StatisticName);
            Answer(resultCallback, new GetLeaderboardResult { Leaderboard = Page(board, request.StartPosition, request.MaxResultsCount) }, request, customData);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var current = SignedIn(errorCallback, customData);
            if (current == null)
            {
                return;
            }
            var board = Leaderboard(PlayFabStandIn.Accounts, request.StatisticName);
            Answer(resultCallback, new GetLeaderboardAroundPlayerResult { Leaderboard = Around(board, request.PlayFabId ?? current.PlayFabId, request.MaxResultsCount) }, request, customData);
        }

        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var current = SignedIn(errorCallback, customData);
            if (current == null)
            {
                return;
            }
            var board = Leaderboard(FriendsAndSelf(current), request.StatisticName);
            Answer(resultCallback, new GetLeaderboardResult { Leaderboard = Page(board, request.StartPosition, request.MaxResultsCount) }, request, customData);
        }

        public static void GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest request, Action<GetFriendLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var current = SignedIn(errorCallback, customData);
            if (current == null)
            {
                return;
            }
            var board = Leaderboard(FriendsAndSelf(current), request.StatisticName);
            Answer(resultCallback, new GetFriendLeaderboardAroundPlayerResult { Leaderboard = Around(board, request.PlayFabId ?? current.PlayFabId, request.MaxResultsCount) }, request, customData);
        }

        // ---- friends and shared groups ----

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            var friends = new List<FriendInfo>();
            foreach (var id in account.Friends)
            {
                var friend = PlayFabStandIn.FindById(id);
                friends.Add(new FriendInfo
                {
                    FriendPlayFabId = friend.PlayFabId, Username = friend.Username, TitleDisplayName = friend.DisplayName, Profile = Profile(friend)
                });
            }
            Answer(resultCallback, new GetFriendsListResult { Friends = friends }, request, customData);
        }

        public static void RemoveFriend(RemoveFriendRequest request, Action<RemoveFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            if (!account.Friends.Remove(request.FriendPlayFabId ?? string.Empty))
            {
                Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "The player is not a friend", customData);
                return;
            }
            PlayFabStandIn.FindById(request.FriendPlayFabId)?.Friends.Remove(account.PlayFabId);
            Answer(resultCallback, new RemoveFriendResult(), request, customData);
        }

        public static void GetSharedGroupData(GetSharedGroupDataRequest request, Action<GetSharedGroupDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (SignedIn(errorCallback, customData) == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(request.SharedGroupId) || !PlayFabStandIn.SharedGroups.TryGetValue(request.SharedGroupId, out var group))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidSharedGroupId, "Shared group not found", customData);
                return;
            }
            var data = new Dictionary<string, SharedGroupDataRecord>();
            foreach (var pair in group)
            {
                if (request.Keys == null || request.Keys.Contains(pair.Key))
                {
                    data[pair.Key] = pair.Value;
                }
            }
            // Members is always an empty list in this stub, whatever GetMembers asks for; the
            // service lists the group's member ids when asked.
            Answer(resultCallback, new GetSharedGroupDataResult { Data = data, Members = new List<string>() }, request, customData);
        }

        // ---- catalog and inventory ----

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (SignedIn(errorCallback, customData) == null)
            {
                return;
            }
            var items = PlayFabStandIn.Catalog.Where(i => string.IsNullOrEmpty(request.CatalogVersion) || i.CatalogVersion == request.CatalogVersion).ToList();
            Answer(resultCallback, new GetCatalogItemsResult { Catalog = items }, request, customData);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            Answer(resultCallback, new GetUserInventoryResult
            {
                Inventory = new List<ItemInstance>(account.Inventory), VirtualCurrency = new Dictionary<string, int>(account.VirtualCurrency)
            }, request, customData);
        }

        /// <summary>
        /// Buys a catalog item at its virtual-currency price; a bundle's items come with it.
        /// </summary>
        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            var item = PlayFabStandIn.FindCatalogItem(request.ItemId, request.CatalogVersion);
            if (item == null)
            {
                Fail(errorCallback, PlayFabErrorCode.ItemNotFound, "Item not found", customData);
                return;
            }
            if (request.VirtualCurrency == null || item.VirtualCurrencyPrices == null || !item.VirtualCurrencyPrices.TryGetValue(request.VirtualCurrency, out var price))
            {
                Fail(errorCallback, PlayFabErrorCode.WrongVirtualCurrency, "The item is not sold for this currency", customData);
                return;
            }
            if (price != request.Price)
            {
                Fail(errorCallback, PlayFabErrorCode.WrongPrice, "Price does not match the catalog", customData);
                return;
            }
            account.VirtualCurrency.TryGetValue(request.VirtualCurrency, out var balance);
            if (balance < price)
            {
                Fail(errorCallback, PlayFabErrorCode.InsufficientFunds, "Insufficient funds", customData);
                return;
            }
            account.VirtualCurrency[request.VirtualCurrency] = balance - (int)price;
            var granted = new List<ItemInstance> { PlayFabStandIn.Grant(account, item) };
            GrantContents(account, item.Bundle?.BundledItems, item.Bundle?.BundledVirtualCurrencies, item.CatalogVersion, granted);
            Answer(resultCallback, new PurchaseItemResult { Items = granted }, request, customData);
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            var instance = account.Inventory.Find(i => i.ItemInstanceId == request.ItemInstanceId);
            if (instance == null)
            {
                Fail(errorCallback, PlayFabErrorCode.ItemNotFound, "Item not found", customData);
                return;
            }
            if (instance.RemainingUses == null || instance.RemainingUses < request.ConsumeCount)
            {
                Fail(errorCallback, PlayFabErrorCode.NoRemainingUses, "Not enough remaining uses", customData);
                return;
            }
            instance.RemainingUses -= request.ConsumeCount;
            if (instance.RemainingUses == 0)
            {
                account.Inventory.Remove(instance);
            }
            Answer(resultCallback, new ConsumeItemResult { ItemInstanceId = instance.ItemInstanceId, RemainingUses = instance.RemainingUses.Value }, request, customData);
        }

        /// <summary>
        /// Opens a container the player owns: grants its items and currency and uses the container up.
        /// </summary>
        public static void UnlockContainerInstance(UnlockContainerInstanceRequest request, Action<UnlockContainerItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            var instance = account.Inventory.Find(i => i.ItemInstanceId == request.ContainerItemInstanceId);
            var item = instance == null ? null : PlayFabStandIn.FindCatalogItem(instance.ItemId, request.CatalogVersion ?? instance.CatalogVersion);
            if (item?.Container == null)
            {
                Fail(errorCallback, PlayFabErrorCode.ItemNotFound, "Container not found", customData);
                return;
            }
            ItemInstance key = null;
            if (!string.IsNullOrEmpty(item.Container.KeyItemId))
            {
                key = account.Inventory.Find(i => i.ItemId == item.Container.KeyItemId);
                if (key == null)
                {
                    Fail(errorCallback, PlayFabErrorCode.ItemNotFound, "Key not found", customData);
                    return;
                }
                UseOnce(account, key);
            }
            UseOnce(account, instance);
            var granted = new List<ItemInstance>();
            GrantContents(account, item.Container.ItemContents, item.Container.VirtualCurrencyContents, item.CatalogVersion, granted);
            Answer(resultCallback, new UnlockContainerItemResult
            {
                GrantedItems = granted,
                VirtualCurrency = item.Container.VirtualCurrencyContents ?? new Dictionary<string, uint>()
            }, request, customData);
        }

        /// <summary>
        /// A known code not yet redeemed grants its catalog items once; an unknown or used code is refused.
        /// </summary>
        public static void RedeemCoupon(RedeemCouponRequest request, Action<RedeemCouponResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(request.CouponCode) || !PlayFabStandIn.Coupons.TryGetValue(request.CouponCode, out var coupon))
            {
                Fail(errorCallback, PlayFabErrorCode.CouponCodeNotFound, "Coupon code not found", customData);
                return;
            }
            if (coupon.RedeemedBy != null)
            {
                Fail(errorCallback, PlayFabErrorCode.CouponAlreadyRedeemed, "Coupon already redeemed", customData);
                return;
            }
            coupon.RedeemedBy = account.PlayFabId;
            var granted = new List<ItemInstance>();
            GrantContents(account, coupon.ItemIds, null, request.CatalogVersion, granted);
            Answer(resultCallback, new RedeemCouponResult { GrantedItems = granted }, request, customData);
        }

        // ---- receipts: no payment happens here, so none is valid ----

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (SignedIn(errorCallback, customData) == null)
            {
                return;
            }
            Fail(errorCallback, PlayFabErrorCode.InvalidReceipt, "Receipt is not valid", customData);
        }

        public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (SignedIn(errorCallback, customData) == null)
            {
                return;
            }
            Fail(errorCallback, PlayFabErrorCode.InvalidReceipt, "Receipt is not valid", customData);
        }

        // ---- title ----

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (SignedIn(errorCallback, customData) == null)
            {
                return;
            }
            Answer(resultCallback, new GetTitleDataResult { Data = Pick(PlayFabStandIn.TitleData, request.Keys) }, request, customData);
        }

        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (SignedIn(errorCallback, customData) == null)
            {
                return;
            }
            var news = PlayFabStandIn.News.OrderByDescending(n => n.Timestamp).Take(request.Count ?? 10).ToList();
            Answer(resultCallback, new GetTitleNewsResult { News = news }, request, customData);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (SignedIn(errorCallback, customData) == null)
            {
                return;
            }
            Answer(resultCallback, new GetTimeResult { Time = DateTime.UtcNow }, request, customData);
        }

        public static void GetPhotonAuthenticationToken(GetPhotonAuthenticationTokenRequest request, Action<GetPhotonAuthenticationTokenResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (SignedIn(errorCallback, customData) == null)
            {
                return;
            }
            Answer(resultCallback, new GetPhotonAuthenticationTokenResult { PhotonCustomAuthenticationToken = Guid.NewGuid().ToString("N") }, request, customData);
        }

        /// <summary>
        /// The functions are the game server's logic, which is not here: plain store operations are done on
        /// the store; the others answer as not done (CloudScript).
        /// </summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            var result = new ExecuteCloudScriptResult { FunctionName = request.FunctionName, Logs = new List<LogStatement>() };
            CloudScript.Run(account, request.FunctionName, request.FunctionParameter, result);
            Answer(resultCallback, result, request, customData);
        }

        // ---- matchmaking: the games are those the game-server stand-in runs ----

        /// <summary>
        /// Lists the game-server stand-in's game (started when none runs) when it has the asked build and
        /// every tag of one of the filter's includes.
        /// </summary>
        public static void GetCurrentGames(CurrentGamesRequest request, Action<CurrentGamesResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (SignedIn(errorCallback, customData) == null)
            {
                return;
            }
            StartGameServer();
            var tags = LocalGameServer.Tags();
            var includes = request.TagFilter?.Includes;
            var games = new List<GameInfo>();
            if ((string.IsNullOrEmpty(request.BuildVersion) || request.BuildVersion == LocalGameServer.Version)
                && (includes == null || includes.Count == 0 || includes.Any(i => i.Data == null || i.Data.All(t => tags.TryGetValue(t.Key, out var value) && value == t.Value))))
            {
                games.Add(new GameInfo
                {
                    LobbyID = LocalGameServer.LobbyId,
                    BuildVersion = LocalGameServer.Version,
                    GameMode = tags.TryGetValue("ServerGameMode", out var mode) ? mode : null,
                    MaxPlayers = 2 * LocalGameServer.TeamSize,
                    PlayerUserIds = LocalGameServer.PlayerIds(),
                    GameServerStateEnum = GameInstanceState.Open,
                    Tags = tags,
                    LastHeartbeat = DateTime.UtcNow
                });
            }
            Answer(resultCallback, new CurrentGamesResult { Games = games, GameCount = games.Count }, request, customData);
        }

        /// <summary>
        /// Joins the game-server stand-in's lobby (the one GetCurrentGames lists); another lobby id is not
        /// found, and a game with no free place is full.
        /// </summary>
        public static void Matchmake(MatchmakeRequest request, Action<MatchmakeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (SignedIn(errorCallback, customData) == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(request.LobbyId) && request.LobbyId != LocalGameServer.LobbyId)
            {
                Answer(resultCallback, new MatchmakeResult { LobbyID = request.LobbyId, Status = MatchmakeStatus.GameNotFound }, request, customData);
                return;
            }
            StartGameServer();
            var tags = LocalGameServer.Tags();
            if (tags["Team0"] == "0" && tags["Team1"] == "0")
            {
                Fail(errorCallback, PlayFabErrorCode.GameFull, "The game is full", customData);
                return;
            }
            Answer(resultCallback, new MatchmakeResult
            {
                LobbyID = LocalGameServer.LobbyId,
                ServerHostname = LocalGameServer.Address,
                ServerPort = LocalGameServer.Port,
                Ticket = Guid.NewGuid().ToString("N"),
                Expires = DateTime.UtcNow.AddMinutes(1).ToString("o"),
                Status = MatchmakeStatus.Complete
            }, request, customData);
        }

        // ---- helpers ----

        private static void StartGameServer()
        {
            if (!LocalGameServer.IsRunning)
            {
                LocalGameServer.Start();
            }
        }

        private static void Answer<TResult>(Action<TResult> resultCallback, TResult result, PlayFabRequestCommon request, object customData)
            where TResult : PlayFabResultCommon
        {
            result.Request = request;
            result.CustomData = customData;
            PlayFabStandIn.Save();
            Deliver(() => resultCallback?.Invoke(result));
        }

        /// <summary>
        /// Queues a callback, as the real back end answers every call later, from its web request: on the
        /// next frame, after its Updates and coroutines, as the SDK's own object gives the answers that came.
        /// </summary>
        private static void Deliver(Action callback)
        {
            if (!pumping)
            {
                pumping = true;
                UnityEngine.FrameLoop.FrameStarted += () => arrived = queued.Count;
            }
            if (http == null)
            {
                http = new UnityEngine.GameObject("PlayFabHttp").AddComponent<PlayFabHttp>();
                UnityEngine.Object.DontDestroyOnLoad(http.gameObject);
            }
            queued.Enqueue(callback);
        }

        /// <summary>
        /// The SDK's object that gives the answers.
        /// </summary>
        private class PlayFabHttp : UnityEngine.MonoBehaviour
        {
            /// <summary>
            /// Gives the answers queued before this frame; the SDK catches and logs what a callback throws.
            /// </summary>
            private void LateUpdate()
            {
                for (int count = arrived; count > 0 && queued.Count > 0; count--)
                {
                    arrived--;
                    try
                    {
                        queued.Dequeue()();
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the answers not yet given (the back end starts again).
        /// </summary>
        internal static void DropAnswers()
        {
            queued.Clear();
            arrived = 0;
        }

        private static readonly Queue<Action> queued = new Queue<Action>();
        /// <summary>How many of the queued answers were queued before this frame.</summary>
        private static int arrived;
        private static PlayFabHttp http;
        private static bool pumping;

        private static void Fail(Action<PlayFabError> errorCallback, PlayFabErrorCode code, string message, object customData, Dictionary<string, List<string>> details = null)
        {
            var error = new PlayFabError
            {
                HttpCode = code == PlayFabErrorCode.NotAuthenticated ? 401 : BadRequest,
                HttpStatus = code == PlayFabErrorCode.NotAuthenticated ? "Unauthorized" : "BadRequest",
                Error = code,
                ErrorMessage = message,
                ErrorDetails = details,
                CustomData = customData
            };
            Deliver(() => errorCallback?.Invoke(error));
        }

        private static PlayFabStandIn.Account SignedIn(Action<PlayFabError> errorCallback, object customData)
        {
            // When no one is signed in, this stub reports NotAuthenticated through the error
            // callback on a later frame; the SDK instead throws a PlayFabException at once, from
            // inside the call.
            if (PlayFabStandIn.Current == null)
            {
                Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method", customData);
            }
            return PlayFabStandIn.Current;
        }

        private static bool SameName(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static string Ticket(PlayFabStandIn.Account account)
        {
            return account.PlayFabId + "-" + Guid.NewGuid().ToString("N");
        }

        private static void SignIn(PlayFabStandIn.Account account)
        {
            PlayFabStandIn.Current = account;
        }

        private static void LoginWithId(string id, Func<PlayFabStandIn.Account, string> get, Action<PlayFabStandIn.Account, string> set, bool? createAccount,
            Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData)
        {
            if (string.IsNullOrEmpty(id))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "Invalid input parameters", customData);
                return;
            }
            var account = PlayFabStandIn.Find(a => get(a) == id);
            bool created = false;
            if (account == null)
            {
                if (createAccount != true)
                {
                    Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found", customData);
                    return;
                }
                account = PlayFabStandIn.CreateAccount();
                set(account, id);
                created = true;
            }
            SignIn(account);
            // The login result here has a null Request, while the SDK returns the request object.
            // The request's InfoRequestParameters are never passed in, so InfoResultPayload stays
            // empty, unlike the SDK.
            Answer(resultCallback, new LoginResult { PlayFabId = account.PlayFabId, SessionTicket = Ticket(account), NewlyCreated = created }, null, customData);
        }

        private static void LoginWithPassword(PlayFabStandIn.Account account, string password,
            Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData)
        {
            if (account == null)
            {
                Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found", customData);
                return;
            }
            if (account.Password != password)
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password", customData);
                return;
            }
            SignIn(account);
            Answer(resultCallback, new LoginResult { PlayFabId = account.PlayFabId, SessionTicket = Ticket(account), NewlyCreated = false }, null, customData);
        }

        private static bool CheckNamesFree(PlayFabStandIn.Account self, string username, string email, string displayName,
            Action<PlayFabError> errorCallback, object customData)
        {
            if (!string.IsNullOrEmpty(username) && PlayFabStandIn.Find(a => a != self && SameName(a.Username, username)) != null)
            {
                Fail(errorCallback, PlayFabErrorCode.UsernameNotAvailable, "Username not available", customData);
                return false;
            }
            if (!string.IsNullOrEmpty(email) && PlayFabStandIn.Find(a => a != self && SameName(a.Email, email)) != null)
            {
                Fail(errorCallback, PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available", customData);
                return false;
            }
            if (!string.IsNullOrEmpty(displayName) && PlayFabStandIn.Find(a => a != self && SameName(a.DisplayName, displayName)) != null)
            {
                Fail(errorCallback, PlayFabErrorCode.NameNotAvailable, "Name not available", customData);
                return false;
            }
            return true;
        }

        private static void Link<TResult>(string id, bool? forceLink, Func<PlayFabStandIn.Account, string> get, Action<PlayFabStandIn.Account, string> set,
            PlayFabErrorCode claimedCode, PlayFabErrorCode alreadyLinkedCode, Action<TResult> resultCallback, TResult result,
            PlayFabRequestCommon request, Action<PlayFabError> errorCallback, object customData)
            where TResult : PlayFabResultCommon
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(id))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "Invalid input parameters", customData);
                return;
            }
            var holder = PlayFabStandIn.Find(a => get(a) == id);
            if (holder != null && holder != account)
            {
                if (forceLink != true)
                {
                    Fail(errorCallback, claimedCode, "Already linked to another account", customData);
                    return;
                }
                set(holder, null);
            }
            if (get(account) != null && get(account) != id && forceLink != true)
            {
                Fail(errorCallback, alreadyLinkedCode, "This account is already linked", customData);
                return;
            }
            set(account, id);
            Answer(resultCallback, result, request, customData);
        }

        private static void Unlink<TResult>(string id, Func<PlayFabStandIn.Account, string> get, Action<PlayFabStandIn.Account, string> set,
            PlayFabErrorCode notLinkedCode, Action<TResult> resultCallback, TResult result,
            PlayFabRequestCommon request, Action<PlayFabError> errorCallback, object customData)
            where TResult : PlayFabResultCommon
        {
            var account = SignedIn(errorCallback, customData);
            if (account == null)
            {
                return;
            }
            if (get(account) == null || (id != null && get(account) != id))
            {
                Fail(errorCallback, notLinkedCode, "Not linked", customData);
                return;
            }
            set(account, null);
            Answer(resultCallback, result, request, customData);
        }

        private static UserAccountInfo AccountInfo(PlayFabStandIn.Account account)
        {
            return new UserAccountInfo
            {
                PlayFabId = account.PlayFabId,
                Created = account.Created,
                Username = account.Username,
                TitleInfo = new UserTitleInfo
                {
                    DisplayName = account.DisplayName, Created = account.Created
                },
                AndroidDeviceInfo = account.AndroidDeviceId == null ? null : new UserAndroidDeviceInfo { AndroidDeviceId = account.AndroidDeviceId },
                IosDeviceInfo = account.IosDeviceId == null ? null : new UserIosDeviceInfo { IosDeviceId = account.IosDeviceId },
                CustomIdInfo = account.CustomId == null ? null : new UserCustomIdInfo { CustomId = account.CustomId },
                GoogleInfo = account.GoogleId == null ? null : new UserGoogleInfo(),
                GameCenterInfo = account.GameCenterId == null ? null : new UserGameCenterInfo { GameCenterId = account.GameCenterId }
            };
        }

        private static PlayerProfileModel Profile(PlayFabStandIn.Account account)
        {
            return new PlayerProfileModel
            {
                PlayerId = account.PlayFabId,
                TitleId = PlayFabSettings.TitleId,
                DisplayName = account.DisplayName,
                Created = account.Created,
                Locations = new List<LocationModel>()
            };
        }

        private static Dictionary<string, UserDataRecord> Records(Dictionary<string, UserDataRecord> records, List<string> keys, bool publicOnly)
        {
            var answer = new Dictionary<string, UserDataRecord>();
            foreach (var pair in records)
            {
                if ((keys == null || keys.Count == 0 || keys.Contains(pair.Key))
                    && (!publicOnly || pair.Value.Permission == UserDataPermission.Public))
                {
                    answer[pair.Key] = new UserDataRecord { Value = pair.Value.Value, Permission = pair.Value.Permission };
                }
            }
            return answer;
        }

        private static Dictionary<string, string> Pick(Dictionary<string, string> values, List<string> keys)
        {
            var answer = new Dictionary<string, string>();
            foreach (var pair in values)
            {
                if (keys == null || keys.Count == 0 || keys.Contains(pair.Key))
                {
                    answer[pair.Key] = pair.Value;
                }
            }
            return answer;
        }

        private static List<StatisticValue> Statistics(PlayFabStandIn.Account account, List<string> names)
        {
            var answer = new List<StatisticValue>();
            foreach (var pair in account.Statistics)
            {
                if (names == null || names.Count == 0 || names.Contains(pair.Key))
                {
                    answer.Add(new StatisticValue { StatisticName = pair.Key, Value = pair.Value });
                }
            }
            return answer;
        }

        private static List<PlayFabStandIn.Account> FriendsAndSelf(PlayFabStandIn.Account account)
        {
            var accounts = new List<PlayFabStandIn.Account> { account };
            foreach (var id in account.Friends)
            {
                var friend = PlayFabStandIn.FindById(id);
                if (friend != null)
                {
                    accounts.Add(friend);
                }
            }
            return accounts;
        }

        /// <summary>
        /// Players holding the statistic, highest value first, positions from 0.
        /// </summary>
        private static List<PlayerLeaderboardEntry> Leaderboard(List<PlayFabStandIn.Account> accounts, string statisticName)
        {
            var entries = accounts
                .Where(a => statisticName != null && a.Statistics.ContainsKey(statisticName))
                .OrderByDescending(a => a.Statistics[statisticName])
                .Select(a => new PlayerLeaderboardEntry
                {
                    PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = a.Statistics[statisticName], Profile = Profile(a)
                })
                .ToList();
            for (int i = 0; i < entries.Count; i++)
            {
                entries[i].Position = i;
            }
            return entries;
        }

        private static List<PlayerLeaderboardEntry> Page(List<PlayerLeaderboardEntry> board, int start, int? count)
        {
            return board.Skip(Math.Max(0, start)).Take(count ?? 10).ToList();
        }

        private static List<PlayerLeaderboardEntry> Around(List<PlayerLeaderboardEntry> board, string playFabId, int? count)
        {
            int size = count ?? 10;
            int index = board.FindIndex(e => e.PlayFabId == playFabId);
            if (index < 0)
            {
                return new List<PlayerLeaderboardEntry>();
            }
            int start = Math.Max(0, Math.Min(index - size / 2, board.Count - size));
            return Page(board, start, size);
        }

        private static void GrantContents(PlayFabStandIn.Account account, List<string> itemIds, Dictionary<string, uint> currencies, string catalogVersion, List<ItemInstance> granted)
        {
            if (itemIds != null)
            {
                foreach (var itemId in itemIds)
                {
                    var item = PlayFabStandIn.FindCatalogItem(itemId, catalogVersion);
                    if (item != null)
                    {
                        granted.Add(PlayFabStandIn.Grant(account, item));
                    }
                }
            }
            if (currencies != null)
            {
                foreach (var pair in currencies)
                {
                    account.VirtualCurrency.TryGetValue(pair.Key, out var balance);
                    account.VirtualCurrency[pair.Key] = balance + (int)pair.Value;
                }
            }
        }

        private static void UseOnce(PlayFabStandIn.Account account, ItemInstance instance)
        {
            if (instance.RemainingUses != null && instance.RemainingUses > 1)
            {
                instance.RemainingUses--;
                return;
            }
            account.Inventory.Remove(instance);
        }
    }
}
