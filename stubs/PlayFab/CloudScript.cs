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
