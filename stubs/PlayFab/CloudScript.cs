// Stand-in for the back end's cloud-script functions (the game server's logic, not rebuilt): plain store operations are done on the store; the others answer as not done.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.Internal
{
    /// <summary>
    /// The cloud-script functions, for the signed-in account, answered in the form the client reads them.
    /// A function that the name and arguments fully describe as a store operation (friend requests,
    /// friends, mute, party groups, the player's chests and guns, a player's level) is done on the
    /// store; one that needs the game server's rules (prices, rewards, drops, quest rolls, upgrades) is
    /// answered as not done: status "ERROR" with its reason, and the script error.
    /// </summary>
    internal static class CloudScript
    {
        private const string GroupKey = "lastGroupId";
        private const string LevelKey = "level";
        private const string ConditionsKey = "ConditionsKingdom";
        private const string UpgradesKey = "playerUnlockableUpgradeItems";
        private const string NextTimeChestKey = "NextTimeChest";
        private const string GrantInfoKey = "CharacterGrantInfo";

        /// <summary>The opening start of a chest not being opened, or the time of a time chest not due: far ahead.</summary>
        private const long NotOpening = 32503680000000;

        public static void Run(PlayFabStandIn.Account account, string functionName, object parameter, ExecuteCloudScriptResult result)
        {
            var args = parameter == null ? new JObject() : JObject.FromObject(parameter);
            switch (functionName)
            {
                case "isGunsRefreshed":
                    result.FunctionResult = new JsonObject { ["result"] = account.GunsRefreshed.ToString().ToLowerInvariant() };
                    return;
                case "grantAllGunsToUser":
                    result.FunctionResult = GrantAllGunsToUser(account);
                    return;
                case "refreshUpgrade":
                    result.FunctionResult = RefreshUpgrade(account);
                    return;
                case "updateChests":
                    // The caller reads the timer without the status: the timer unchanged, as the
                    // store holds it (no time chest due), and no count.
                    NotDone(functionName, result);
                    ((JsonObject)result.FunctionResult)[NextTimeChestKey] = JsonConvert.SerializeObject(new Dictionary<string, long> { [NextTimeChestKey] = NotOpening });
                    return;
                case "getChestContainersInfo":
                    result.FunctionResult = GetChestContainersInfo(account);
                    return;
                case "getFriendRequestsList":
                    result.FunctionResult = GetFriendRequestsList(account);
                    return;
                case "createFriendRequest":
                    result.FunctionResult = CreateFriendRequest(account, args);
                    return;
                case "acceptIncomingFriendRequest":
                    result.FunctionResult = AcceptFriendRequest(account, (string)args["fromPlayerPlayfabId"]);
                    return;
                case "cancelIncomingFriendRequest":
                    result.FunctionResult = Status(account.FriendRequests.RemoveAll(r => r[0] == (string)args["invitePlayfabID"]) > 0 ? "OK" : "REQUEST_NOT_FOUND");
                    return;
                case "removeFriend":
                    result.FunctionResult = RemoveFriend(account, (string)args["friendPlayfabId"]);
                    return;
                case "mutePlayer":
                    result.FunctionResult = MutePlayer(account, (string)args["mutedPlayerName"], (bool?)args["mutePlayer"] == true);
                    return;
                case "getFollowersList":
                    result.FunctionResult = GetFollowersList(account);
                    return;
                case "getFollowersListSendStatus":
                    result.FunctionResult = new JsonObject { ["status"] = "OK", ["updateFinished"] = account.FollowersSendStatus };
                    return;
                case "setFollowersListSendStatus":
                    account.FollowersSendStatus = (string)args["executeResult"] ?? "0";
                    result.FunctionResult = Status("OK");
                    return;
                case "getPlayerLevel":
                    result.FunctionResult = GetPlayerLevel((string)args["playerPlayfabId"]);
                    return;
                case "getCharacter":
                    result.FunctionResult = GetCharacter(account, (string)args["characterId"]);
                    return;
                case "createGroup":
                    result.FunctionResult = CreateGroup(account);
                    return;
                case "enterGroup":
                    result.FunctionResult = EnterGroup(account, (string)args["_groupName"], (int?)args["_teamId"] ?? 0);
                    return;
                case "leaveGroup":
                    result.FunctionResult = LeaveGroup(account);
                    return;
                case "kickFromGroup":
                    result.FunctionResult = Status(RemoveMember("G_" + account.PlayFabId, (string)args["memberPlayfabId"]) ? "OK" : "MEMBER_NOT_FOUND");
                    return;
                case "changeGroupUserStatus":
                    result.FunctionResult = ChangeGroupUserStatus(account, (string)args["playerIdToChange"], (int?)args["playerStatusId"] ?? 0);
                    return;
                default:
                    NotDone(functionName, result);
                    return;
            }
        }

        /// <summary>
        /// A function that needs the game server's rules: the status and script error say that it was not
        /// done, and nothing changed.
        /// </summary>
        private static void NotDone(string functionName, ExecuteCloudScriptResult result)
        {
            var reason = functionName + " needs the game server's rules, which this back end does not have";
            result.FunctionResult = new JsonObject { ["status"] = "ERROR", ["messageValue"] = reason };
            result.Error = new ScriptExecutionError { Error = "CloudScriptNotFound", Message = reason, StackTrace = reason };
        }

        /// <summary>
        /// Grants the player every gun of the catalog that the player does not have yet, and marks the
        /// guns as refreshed; no gun is held twice, so none is in excess to be sold.
        /// </summary>
        private static JsonObject GrantAllGunsToUser(PlayFabStandIn.Account account)
        {
            foreach (var gun in PlayFabStandIn.Catalog.Where(i => i.ItemClass == "Gun" && account.Inventory.All(h => h.ItemId != i.ItemId)).ToList())
            {
                PlayFabStandIn.Grant(account, gun);
            }
            account.GunsRefreshed = true;
            return new JsonObject { ["gunsToSell"] = new JsonArray() };
        }

        /// <summary>
        /// Starts the player's upgrades record where the store has none (nothing upgraded yet: every item
        /// at its first level, no timer running) and marks the upgrades as refreshed in its conditions.
        /// </summary>
        private static JsonObject RefreshUpgrade(PlayFabStandIn.Account account)
        {
            if (!account.ReadOnlyData.ContainsKey(UpgradesKey))
            {
                account.ReadOnlyData[UpgradesKey] = new UserDataRecord { Value = "{}" };
            }
            var conditions = account.ReadOnlyData.TryGetValue(ConditionsKey, out var record) ? JObject.Parse(record.Value) : new JObject();
            conditions["UpgradesRefresh"] = true;
            account.ReadOnlyData[ConditionsKey] = new UserDataRecord { Value = conditions.ToString(Formatting.None) };
            return new JsonObject { ["ResultInfo"] = new JsonObject() };
        }

        /// <summary>
        /// The chests in the account's inventory, none being opened (opening needs the server's rules).
        /// </summary>
        private static JsonObject GetChestContainersInfo(PlayFabStandIn.Account account)
        {
            var containers = account.Inventory.Where(i => i.ItemClass == "chest")
                .Select(i => new List<string> { i.ItemInstanceId, NotOpening.ToString() });
            var answer = Status("OK");
            answer["chestContainersList"] = JsonConvert.SerializeObject(containers);
            return answer;
        }

        /// <summary>
        /// Incoming friend requests (sender's id and name) and muted players' names.
        /// </summary>
        private static JsonObject GetFriendRequestsList(PlayFabStandIn.Account account)
        {
            var answer = Status("OK");
            answer["incomingRequestList"] = JsonConvert.SerializeObject(account.FriendRequests);
            answer["mutedPlayersList"] = JsonConvert.SerializeObject(account.MutedPlayers);
            return answer;
        }

        /// <summary>
        /// Records a request from this player in the other player's incoming requests; when the other
        /// player has already asked this one, the two become friends.
        /// </summary>
        private static JsonObject CreateFriendRequest(PlayFabStandIn.Account account, JObject args)
        {
            var target = PlayFabStandIn.FindById((string)args["toPlayerPlayfabId"]);
            if (target == null || target == account)
            {
                return Status("PLAYER_NOT_FOUND");
            }
            if (account.FriendRequests.Any(r => r[0] == target.PlayFabId))
            {
                AcceptFriendRequest(account, target.PlayFabId);
                return Status("FORCE_ADD_OK");
            }
            target.FriendRequests.RemoveAll(r => r[0] == account.PlayFabId);
            target.FriendRequests.Add(new List<string> { account.PlayFabId, (string)args["fromPlayerName"] ?? account.DisplayName });
            return Status("OK");
        }

        private static JsonObject AcceptFriendRequest(PlayFabStandIn.Account account, string fromPlayFabId)
        {
            if (account.FriendRequests.RemoveAll(r => r[0] == fromPlayFabId) == 0 || PlayFabStandIn.FindById(fromPlayFabId) == null)
            {
                return Status("REQUEST_NOT_FOUND");
            }
            PlayFabStandIn.AddFriend(account.PlayFabId, fromPlayFabId);
            return Status("OK");
        }

        private static JsonObject RemoveFriend(PlayFabStandIn.Account account, string friendPlayFabId)
        {
            if (friendPlayFabId == null || !account.Friends.Remove(friendPlayFabId))
            {
                return Status("FRIEND_NOT_FOUND");
            }
            PlayFabStandIn.FindById(friendPlayFabId)?.Friends.Remove(account.PlayFabId);
            return Status("OK");
        }

        private static JsonObject MutePlayer(PlayFabStandIn.Account account, string name, bool mute)
        {
            if (string.IsNullOrEmpty(name))
            {
                return Status("PLAYER_NOT_FOUND");
            }
            account.MutedPlayers.RemoveAll(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (mute)
            {
                account.MutedPlayers.Add(name);
            }
            return Status("OK");
        }

        /// <summary>
        /// The players who have this player as a friend.
        /// </summary>
        private static JsonObject GetFollowersList(PlayFabStandIn.Account account)
        {
            var followers = PlayFabStandIn.Accounts.Where(a => a.Friends.Contains(account.PlayFabId))
                .Select(a => new Dictionary<string, string> { ["playfabId"] = a.PlayFabId });
            var answer = Status("OK");
            answer["followersList"] = JsonConvert.SerializeObject(followers);
            return answer;
        }

        /// <summary>
        /// A player's level, as the player's read-only data holds it (none yet: level 0).
        /// </summary>
        private static JsonObject GetPlayerLevel(string playFabId)
        {
            var player = PlayFabStandIn.FindById(playFabId);
            if (player == null)
            {
                return Status("PLAYER_NOT_FOUND");
            }
            var answer = Status("OK");
            answer["playerLevelValue"] = player.ReadOnlyData.TryGetValue(LevelKey, out var level) ? long.Parse(level.Value) : 0L;
            return answer;
        }

        /// <summary>
        /// Grants a hero of the catalog that is free at the player's level (its catalog data says so: not
        /// premium, not for sale, unlock level reached) and that the player does not have yet, and records
        /// the level it was granted on (CharacterGrantInfo).
        /// </summary>
        private static JsonObject GetCharacter(PlayFabStandIn.Account account, string characterId)
        {
            var item = PlayFabStandIn.FindCatalogItem(characterId, "5");
            var data = item?.CustomData == null ? new JObject() : JObject.Parse(item.CustomData);
            var level = account.ReadOnlyData.TryGetValue(LevelKey, out var record) ? int.Parse(record.Value) : 0;
            if (item == null || item.ItemClass != "character" || data["premiumChar"] != null
                || (item.Tags != null && (item.Tags.Contains("buyable-character") || item.Tags.Contains("purchasable")))
                || (int.TryParse((string)data["unlockLevel"], out var unlockLevel) && unlockLevel > level)
                || account.Inventory.Any(i => i.ItemId == characterId))
            {
                return new JsonObject { ["status"] = "ERROR", ["messageValue"] = "character_not_available" };
            }
            PlayFabStandIn.Grant(account, item);
            // The grant takes one of the player's hero slots: the level it was taken on is recorded.
            var grantInfo = account.ReadOnlyData.TryGetValue(GrantInfoKey, out var grants) ? JObject.Parse(grants.Value) : new JObject();
            var levels = grantInfo["grantedOnLevels"] as JArray ?? new JArray();
            levels.Add(level);
            grantInfo["grantedOnLevels"] = levels;
            account.ReadOnlyData[GrantInfoKey] = new UserDataRecord { Value = grantInfo.ToString(Formatting.None) };
            return Status("OK");
        }

        /// <summary>
        /// Makes the player's own party group, named as the client names it ("G_" and the owner's id), with the
        /// owner as its only member, not ready, in team 0; it becomes the player's group.
        /// </summary>
        private static JsonObject CreateGroup(PlayFabStandIn.Account account)
        {
            var groupId = "G_" + account.PlayFabId;
            PlayFabStandIn.SharedGroups[groupId] = new Dictionary<string, SharedGroupDataRecord>();
            AddMember(groupId, account, 0);
            return Status("OK");
        }

        /// <summary>
        /// Adds the player to another player's group, in the given team; it becomes the player's group.
        /// </summary>
        private static JsonObject EnterGroup(PlayFabStandIn.Account account, string groupId, int teamId)
        {
            if (groupId == null || !PlayFabStandIn.SharedGroups.ContainsKey(groupId))
            {
                return Status("GROUP_NOT_FOUND");
            }
            RemoveMember(groupId, account.PlayFabId);
            AddMember(groupId, account, teamId);
            return Status("OK");
        }

        /// <summary>
        /// Takes the player out of the group the player is in.
        /// </summary>
        private static JsonObject LeaveGroup(PlayFabStandIn.Account account)
        {
            if (!account.ReadOnlyData.TryGetValue(GroupKey, out var group) || !RemoveMember(group.Value, account.PlayFabId))
            {
                return Status("GROUP_NOT_FOUND");
            }
            account.ReadOnlyData.Remove(GroupKey);
            return Status("OK");
        }

        /// <summary>
        /// Sets a member's ready status in the player's group; statusCode 0 when done.
        /// </summary>
        private static JsonObject ChangeGroupUserStatus(PlayFabStandIn.Account account, string memberId, int status)
        {
            var groupId = account.ReadOnlyData.TryGetValue(GroupKey, out var group) ? group.Value : "G_" + account.PlayFabId;
            if (!PlayFabStandIn.SharedGroups.TryGetValue(groupId, out var data))
            {
                return new JsonObject { ["statusCode"] = 1L };
            }
            var members = Column(data, "members");
            var index = Find(members, memberId);
            if (index < 0)
            {
                return new JsonObject { ["statusCode"] = 1L };
            }
            var statuses = Column(data, "membersStatus");
            statuses[index] = status;
            data["membersStatus"] = Record(statuses);
            return new JsonObject { ["statusCode"] = 0L, ["playerStatus"] = (long)status };
        }

        private static readonly string[] GroupColumns = { "members", "membersStatus", "teamIds", "ranks", "playersLevels" };

        private static void AddMember(string groupId, PlayFabStandIn.Account account, int teamId)
        {
            var data = PlayFabStandIn.SharedGroups[groupId];
            var level = account.ReadOnlyData.TryGetValue(LevelKey, out var record) ? int.Parse(record.Value) : 0;
            var values = new JToken[] { account.PlayFabId, 0, teamId, 0, level };
            for (int i = 0; i < GroupColumns.Length; i++)
            {
                var column = Column(data, GroupColumns[i]);
                column.Add(values[i]);
                data[GroupColumns[i]] = Record(column);
            }
            account.ReadOnlyData[GroupKey] = new UserDataRecord { Value = groupId };
        }

        private static bool RemoveMember(string groupId, string memberId)
        {
            if (!PlayFabStandIn.SharedGroups.TryGetValue(groupId, out var data))
            {
                return false;
            }
            var index = Find(Column(data, "members"), memberId);
            if (index < 0)
            {
                return false;
            }
            foreach (var name in GroupColumns)
            {
                var column = Column(data, name);
                if (index < column.Count)
                {
                    column.RemoveAt(index);
                }
                data[name] = Record(column);
            }
            return true;
        }

        private static JArray Column(Dictionary<string, SharedGroupDataRecord> data, string name)
        {
            return data.TryGetValue(name, out var record) ? JArray.Parse(record.Value) : new JArray();
        }

        private static int Find(JArray column, string value)
        {
            for (int i = 0; i < column.Count; i++)
            {
                if ((string)column[i] == value)
                {
                    return i;
                }
            }
            return -1;
        }

        private static SharedGroupDataRecord Record(JArray column)
        {
            return new SharedGroupDataRecord { Value = column.ToString(Formatting.None) };
        }

        private static JsonObject Status(string status)
        {
            return new JsonObject { ["status"] = status };
        }

    }
}
