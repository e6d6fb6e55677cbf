// Stand-in for the PlayFab back end: the store that the client calls read and fill, kept in a file beside PlayerPrefs', with hooks for tests.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab.Internal
{
    /// <summary>
    /// The back end's state: accounts, shared groups and coupons, kept in playfab-store.json under
    /// Application.persistentDataPath; title data, news, catalog and coupons from the title's settings
    /// file. Tests may fill it; Reset() starts it again from its files, as a new process would.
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
            public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, UserDataRecord> ReadOnlyData = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public List<ItemInstance> Inventory = new List<ItemInstance>();
            public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
            public List<string> Friends = new List<string>();
            /// <summary>Incoming friend requests: the sender's id and name.</summary>
            public List<List<string>> FriendRequests = new List<List<string>>();
            /// <summary>Names of the players this player muted.</summary>
            public List<string> MutedPlayers = new List<string>();
            /// <summary>The state of the follower clean-up ("2" when done), as the client set it.</summary>
            public string FollowersSendStatus = "0";
            /// <summary>Set by the cloud-script function grantAllGunsToUser.</summary>
            public bool GunsRefreshed;
        }

        /// <summary>
        /// A coupon code: the catalog items it grants, and who redeemed it.
        /// </summary>
        internal class Coupon
        {
            public List<string> ItemIds = new List<string>();
            public string RedeemedBy;
        }

        /// <summary>
        /// The title's settings file: title data, catalog, news and coupons.
        /// </summary>
        private class TitleSettings
        {
            public Dictionary<string, string> TitleData;
            public List<CatalogItem> Catalog;
            public List<TitleNewsItem> News;
            public Dictionary<string, List<string>> Coupons;
        }

        /// <summary>
        /// What the store file keeps.
        /// </summary>
        private class StoreFile
        {
            public List<Account> Accounts;
            public Dictionary<string, Dictionary<string, SharedGroupDataRecord>> SharedGroups;
            public Dictionary<string, Coupon> Coupons;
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

        /// <summary>Coupons by code.</summary>
        internal static readonly Dictionary<string, Coupon> Coupons = new Dictionary<string, Coupon>();

        private static long nextId;

        private static string StorePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playfab-store.json"); }
        }

        static PlayFabStandIn()
        {
            Reset();
        }

        /// <summary>
        /// Starts the back end again, as a new process: signs out, reads the title's settings file
        /// (TitleData.json beside this assembly), then the store file of the current persistentDataPath.
        /// </summary>
        public static void Reset()
        {
            PlayFabClientAPI.DropAnswers();
            Accounts.Clear();
            Current = null;
            TitleData.Clear();
            News.Clear();
            Catalog.Clear();
            SharedGroups.Clear();
            Coupons.Clear();
            nextId = 0;
            string titleDataFile = Path.Combine(AppContext.BaseDirectory, "PlayFab", "TitleData.json");
            if (File.Exists(titleDataFile))
            {
                var settings = JsonConvert.DeserializeObject<TitleSettings>(File.ReadAllText(titleDataFile));
                foreach (var pair in settings.TitleData ?? new Dictionary<string, string>())
                {
                    TitleData[pair.Key] = pair.Value;
                }
                Catalog.AddRange(settings.Catalog ?? new List<CatalogItem>());
                News.AddRange(settings.News ?? new List<TitleNewsItem>());
                foreach (var pair in settings.Coupons ?? new Dictionary<string, List<string>>())
                {
                    Coupons[pair.Key] = new Coupon { ItemIds = pair.Value };
                }
            }
            if (File.Exists(StorePath))
            {
                var store = JsonConvert.DeserializeObject<StoreFile>(File.ReadAllText(StorePath));
                Accounts.AddRange(store.Accounts);
                foreach (var pair in store.SharedGroups)
                {
                    SharedGroups[pair.Key] = pair.Value;
                }
                foreach (var pair in store.Coupons)
                {
                    Coupons[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>
        /// Writes the store to its file, as each call that the back end answers leaves it.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            File.WriteAllText(StorePath, JsonConvert.SerializeObject(new StoreFile { Accounts = Accounts, SharedGroups = SharedGroups, Coupons = Coupons }));
        }

        /// <summary>The signed-in player's id, or null.</summary>
        public static string CurrentPlayFabId => Current?.PlayFabId;

        /// <summary>Adds (or with a negative amount takes) virtual currency of a player.</summary>
        public static void AddVirtualCurrency(string playFabId, string currencyCode, int amount)
        {
            var account = FindOrThrow(playFabId);
            account.VirtualCurrency.TryGetValue(currencyCode, out var balance);
            account.VirtualCurrency[currencyCode] = balance + amount;
            Save();
        }

        /// <summary>Sets a statistic of a player, as the game server does after a match.</summary>
        public static void SetStatistic(string playFabId, string statisticName, int value)
        {
            FindOrThrow(playFabId).Statistics[statisticName] = value;
            Save();
        }

        /// <summary>Sets a read-only data value of a player, as the game server does.</summary>
        public static void SetReadOnlyData(string playFabId, string key, string value, UserDataPermission permission = UserDataPermission.Private)
        {
            FindOrThrow(playFabId).ReadOnlyData[key] = new UserDataRecord { Value = value, Permission = permission };
            Save();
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
            Save();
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
            var instance = Grant(account, item);
            Save();
            return instance;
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

        /// <summary>Grants a catalog item: a stackable one held already gets its uses added, else a new instance.</summary>
        internal static ItemInstance Grant(Account account, CatalogItem item)
        {
            var held = item.IsStackable ? account.Inventory.Find(i => i.ItemId == item.ItemId && i.CatalogVersion == item.CatalogVersion) : null;
            if (held != null)
            {
                held.RemainingUses += (int?)item.Consumable?.UsageCount;
                return held;
            }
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
