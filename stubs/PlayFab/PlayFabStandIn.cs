// Stand-in for the PlayFab back end: the in-memory store that the client calls read and fill, with hooks for tests.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PlayFab.ClientModels;

namespace PlayFab.Internal
{
    /// <summary>
    /// The back end's state: accounts, title data, news, catalog, shared groups and the tags of the one game
    /// the game-server stand-in holds. Tests may fill it and call Reset() between runs.
    /// </summary>
    public static class PlayFabStandIn
    {
        /// <summary>
        /// One player account.
        /// </summary>
        internal class Account
        {
            public string PlayFabId;
            public DateTime Created;
            public string Username;
            public string Email;
            public string Password;
            public string DisplayName;
            public string AndroidDeviceId;
            public string IosDeviceId;
            public string CustomId;
            public string GoogleId;
            public string GameCenterId;
            public readonly Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
            public readonly Dictionary<string, UserDataRecord> ReadOnlyData = new Dictionary<string, UserDataRecord>();
            public readonly Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public readonly List<ItemInstance> Inventory = new List<ItemInstance>();
            public readonly Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
            public readonly List<string> Friends = new List<string>();
            /// <summary>Set by the cloud-script function grantAllGunsToUser.</summary>
            public bool GunsRefreshed;
        }

        internal static readonly List<Account> Accounts = new List<Account>();

        /// <summary>The signed-in account, or null.</summary>
        internal static Account Current;

        /// <summary>Title data answered by GetTitleData and the combined info.</summary>
        public static readonly Dictionary<string, string> TitleData = new Dictionary<string, string>();

        /// <summary>News answered by GetTitleNews, newest first by Timestamp.</summary>
        public static readonly List<TitleNewsItem> News = new List<TitleNewsItem>();

        /// <summary>Catalog items; GetCatalogItems answers those of the asked CatalogVersion.</summary>
        public static readonly List<CatalogItem> Catalog = new List<CatalogItem>();

        /// <summary>Shared groups by id, as GetSharedGroupData reads them.</summary>
        public static readonly Dictionary<string, Dictionary<string, SharedGroupDataRecord>> SharedGroups =
            new Dictionary<string, Dictionary<string, SharedGroupDataRecord>>();

        /// <summary>
        /// Tags of the game the game-server stand-in holds, as a fresh, empty server would register them;
        /// tags that a GetCurrentGames filter asks for are the server's own settings and are answered as asked.
        /// </summary>
        public static readonly Dictionary<string, string> GameTags = new Dictionary<string, string>();

        /// <summary>Lobby id of the game the game-server stand-in holds.</summary>
        public static string LobbyId { get; private set; }

        private static long nextId;

        static PlayFabStandIn()
        {
            Reset();
        }

        /// <summary>
        /// Empties the store and signs out; title data starts as the title's settings file
        /// (TitleData.json beside this assembly).
        /// </summary>
        public static void Reset()
        {
            Accounts.Clear();
            Current = null;
            TitleData.Clear();
            string titleDataFile = Path.Combine(AppContext.BaseDirectory, "PlayFab", "TitleData.json");
            if (File.Exists(titleDataFile))
            {
                foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(titleDataFile)))
                {
                    TitleData[pair.Key] = pair.Value;
                }
            }
            News.Clear();
            Catalog.Clear();
            SharedGroups.Clear();
            GameTags.Clear();
            GameTags["ServerStatus"] = "Empty";
            GameTags["CloseConnection"] = false.ToString();
            GameTags["Team0"] = "0";
            GameTags["Team1"] = "0";
            GameTags["RankTag"] = "0_" + int.MaxValue;
            GameTags["LevelIndex"] = "0_" + int.MaxValue;
            nextId = 0;
            LobbyId = NewId();
        }

        /// <summary>The signed-in player's id, or null.</summary>
        public static string CurrentPlayFabId => Current?.PlayFabId;

        /// <summary>Adds (or with a negative amount takes) virtual currency of a player.</summary>
        public static void AddVirtualCurrency(string playFabId, string currencyCode, int amount)
        {
            var account = FindOrThrow(playFabId);
            account.VirtualCurrency.TryGetValue(currencyCode, out var balance);
            account.VirtualCurrency[currencyCode] = balance + amount;
        }

        /// <summary>Sets a statistic of a player, as the game server does after a match.</summary>
        public static void SetStatistic(string playFabId, string statisticName, int value)
        {
            FindOrThrow(playFabId).Statistics[statisticName] = value;
        }

        /// <summary>Sets a read-only data value of a player, as the game server does.</summary>
        public static void SetReadOnlyData(string playFabId, string key, string value, UserDataPermission permission = UserDataPermission.Private)
        {
            FindOrThrow(playFabId).ReadOnlyData[key] = new UserDataRecord { Value = value, Permission = permission };
        }

        /// <summary>Makes two players friends, as an accepted friend request does.</summary>
        public static void AddFriend(string playFabId, string friendPlayFabId)
        {
            var account = FindOrThrow(playFabId);
            var friend = FindOrThrow(friendPlayFabId);
            if (!account.Friends.Contains(friend.PlayFabId))
            {
                account.Friends.Add(friend.PlayFabId);
            }
            if (!friend.Friends.Contains(account.PlayFabId))
            {
                friend.Friends.Add(account.PlayFabId);
            }
        }

        /// <summary>Grants a catalog item to a player; answers the new instance.</summary>
        public static ItemInstance GrantItem(string playFabId, string itemId, string catalogVersion = null)
        {
            var account = FindOrThrow(playFabId);
            var item = FindCatalogItem(itemId, catalogVersion);
            if (item == null)
            {
                throw new ArgumentException("No catalog item " + itemId);
            }
            return Grant(account, item);
        }

        internal static string NewId()
        {
            nextId++;
            return (DateTime.UtcNow.Ticks ^ (nextId << 40)).ToString("X16").Substring(0, 16);
        }

        internal static Account CreateAccount()
        {
            var account = new Account { PlayFabId = NewId(), Created = DateTime.UtcNow };
            Accounts.Add(account);
            return account;
        }

        internal static Account Find(Func<Account, bool> match)
        {
            foreach (var account in Accounts)
            {
                if (match(account))
                {
                    return account;
                }
            }
            return null;
        }

        internal static Account FindById(string playFabId)
        {
            return string.IsNullOrEmpty(playFabId) ? null : Find(a => a.PlayFabId == playFabId);
        }

        private static Account FindOrThrow(string playFabId)
        {
            return FindById(playFabId) ?? throw new ArgumentException("No account " + playFabId);
        }

        internal static CatalogItem FindCatalogItem(string itemId, string catalogVersion)
        {
            foreach (var item in Catalog)
            {
                if (item.ItemId == itemId && (string.IsNullOrEmpty(catalogVersion) || item.CatalogVersion == catalogVersion))
                {
                    return item;
                }
            }
            return null;
        }

        internal static ItemInstance Grant(Account account, CatalogItem item)
        {
            var instance = new ItemInstance
            {
                ItemId = item.ItemId,
                ItemInstanceId = NewId(),
                ItemClass = item.ItemClass,
                CatalogVersion = item.CatalogVersion,
                DisplayName = item.DisplayName,
                PurchaseDate = DateTime.UtcNow,
                RemainingUses = (int?)item.Consumable?.UsageCount
            };
            if (item.Consumable?.UsagePeriod != null)
            {
                instance.Expiration = DateTime.UtcNow.AddSeconds(item.Consumable.UsagePeriod.Value);
            }
            account.Inventory.Add(instance);
            return instance;
        }
    }
}
