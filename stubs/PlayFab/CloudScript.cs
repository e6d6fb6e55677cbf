// Stand-in for the back end's cloud-script functions (the game server's logic) that the sign-in and profile load call; they answer from the store.
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.Internal
{
    /// <summary>
    /// The cloud-script functions of the sign-in and profile load, for the signed-in account, answered in the
    /// form the client reads them. Every other function answers an empty result.
    /// </summary>
    internal static class CloudScript
    {
        private const string ConditionsKey = "ConditionsKingdom";

        public static object Run(PlayFabStandIn.Account account, string functionName, object parameter)
        {
            switch (functionName)
            {
                case "checkLevelSystem":
                    return Status("OK");
                case "isGunsRefreshed":
                    return new JsonObject { ["result"] = account.GunsRefreshed.ToString().ToLowerInvariant() };
                case "grantAllGunsToUser":
                    return GrantAllGunsToUser(account);
                case "refreshUpgrade":
                    return RefreshUpgrade(account);
                case "recalculateCharactersUpgrades":
                    return RecalculateCharactersUpgrades(account, parameter);
                case "getChestContainersInfo":
                    return GetChestContainersInfo();
                case "readPlayerUnlockableItemsState":
                    return ReadPlayerUnlockableItemsState();
                case "getFriendRequestsList":
                    return GetFriendRequestsList();
                case "refreshUserOffers":
                    return Status("OK");
                case "createGroup":
                    return CreateGroup(account);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Marks the account's guns as refreshed; the store grants no guns, so none is in excess to be sold.
        /// </summary>
        private static JsonObject GrantAllGunsToUser(PlayFabStandIn.Account account)
        {
            account.GunsRefreshed = true;
            return new JsonObject { ["gunsToSell"] = new JsonArray() };
        }

        /// <summary>
        /// Marks the account's upgrades as refreshed in its conditions; an account with nothing to upgrade
        /// gets no upgrades.
        /// </summary>
        private static JsonObject RefreshUpgrade(PlayFabStandIn.Account account)
        {
            SetCondition(account, "UpgradesRefresh", true);
            return new JsonObject { ["ResultInfo"] = new JsonObject() };
        }

        /// <summary>
        /// With useSave (the last batch), records that the characters' chips upgrades follow the title's
        /// upgrades version.
        /// </summary>
        private static JsonObject RecalculateCharactersUpgrades(PlayFabStandIn.Account account, object parameter)
        {
            var useSave = parameter != null && (bool?)JObject.FromObject(parameter)["useSave"] == true;
            if (useSave && PlayFabStandIn.TitleData.TryGetValue("upgradableItems", out var upgradableItems))
            {
                SetCondition(account, "ChipsUpgradesVersion", JObject.Parse(upgradableItems)["upgrades"]?["version"]);
            }
            return new JsonObject();
        }

        /// <summary>
        /// The account's chest containers with their opening state: the store keeps no opening state, and a
        /// new account has no containers, so the list is empty.
        /// </summary>
        private static JsonObject GetChestContainersInfo()
        {
            var answer = Status("OK");
            answer["chestContainersList"] = "[]";
            return answer;
        }

        /// <summary>
        /// The account's unlocked items and those unlocked by time since the last read: the store keeps no
        /// unlock state, so none.
        /// </summary>
        private static JsonObject ReadPlayerUnlockableItemsState()
        {
            var answer = Status("OK");
            answer["unlockItems"] = "{}";
            answer["unlockedByTime"] = "[]";
            return answer;
        }

        /// <summary>
        /// Incoming friend requests and muted players: the store keeps neither, so none.
        /// </summary>
        private static JsonObject GetFriendRequestsList()
        {
            var answer = Status("OK");
            answer["incomingRequestList"] = "[]";
            answer["mutedPlayersList"] = "[]";
            return answer;
        }

        /// <summary>
        /// Makes the player's own party group, named as the client names it ("G_" and the owner's id), with the
        /// owner as its only member, not ready, in team 0.
        /// </summary>
        private static JsonObject CreateGroup(PlayFabStandIn.Account account)
        {
            PlayFabStandIn.SharedGroups["G_" + account.PlayFabId] = new System.Collections.Generic.Dictionary<string, SharedGroupDataRecord>
            {
                ["members"] = new SharedGroupDataRecord { Value = new JArray(account.PlayFabId).ToString(Newtonsoft.Json.Formatting.None) },
                ["membersStatus"] = new SharedGroupDataRecord { Value = "[0]" },
                ["teamIds"] = new SharedGroupDataRecord { Value = "[0]" },
                ["ranks"] = new SharedGroupDataRecord { Value = "[0]" },
                ["playersLevels"] = new SharedGroupDataRecord { Value = "[0]" },
            };
            return Status("OK");
        }

        private static JsonObject Status(string status)
        {
            return new JsonObject { ["status"] = status };
        }

        private static void SetCondition(PlayFabStandIn.Account account, string key, object value)
        {
            var conditions = account.ReadOnlyData.TryGetValue(ConditionsKey, out var record) ? JObject.Parse(record.Value) : new JObject();
            conditions[key] = value == null ? null : JToken.FromObject(value);
            account.ReadOnlyData[ConditionsKey] = new UserDataRecord { Value = conditions.ToString(Newtonsoft.Json.Formatting.None) };
        }
    }
}
