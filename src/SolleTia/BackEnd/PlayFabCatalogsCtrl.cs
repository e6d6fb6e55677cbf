/*
 * Caches PlayFab catalog item lists by catalog version name and answers item lookups from that
 * cache. UpdateAllCatalogs fetches the default, chests and challenges catalogs. It reports to the
 * loader's CatalogResult: true after all three succeed, false on any failure. Each successful
 * fetch replaces that catalog's cached list and raises onUpdateCatalog. Lookups on a catalog that
 * was never loaded give an empty list or null.
 */
using System;
using System.Collections.Generic;

using static Core.Client;

using PlayFab.ClientModels;

using UnityEngine;

namespace SolleTia.BackEnd
{
    public class PlayFabCatalogsCtrl
    {
        public delegate void OnUpdateCatalog(string catalogName);

        protected static Dictionary<string, List<CatalogItem>> catalogs = new Dictionary<string, List<CatalogItem>>();
        
        public static OnUpdateCatalog onUpdateCatalog;

        public const string CATALOG_DEFAULT = "5";
        public const string CATALOG_CHESTS = "chests";
        public const string CATALOG_CHALLENGES = "challenge";
        public const string CATALOG_SEASON_REWARDS = "SeasonRewards";
        public const string CUSTOM_DATA_CODE_MIN_VERSION = "MinVersion";

        /// <summary>
        /// Maps short numeric keys to catalog names; the season rewards catalog listed here is not
        /// fetched by UpdateAllCatalogs.
        /// </summary>
        public static Dictionary<string, string> CatalogsDictionary = new Dictionary<string, string>
        {
            {"0", CATALOG_DEFAULT},
            {"1", CATALOG_CHALLENGES},
            {"2", CATALOG_CHESTS},
            {"3", CATALOG_SEASON_REWARDS}
        };
        public static string IOS_PURCHASE_ITEM_ID_PATTERN = "example.studio.solletiaru.";
        public static string ANDROID_PURCHASE_ITEM_ID_PATTERN = "solletia.studio.example.";

        /// <summary>
        /// Returns the cached list object itself, so changes made by a caller change the cache; an
        /// unknown name gets a new empty list.
        /// </summary>
        public static List<CatalogItem> GetCatalog(string catalogName = CATALOG_DEFAULT)
        {
            if (catalogs.ContainsKey(catalogName))
                return catalogs[catalogName];
            return new List<CatalogItem>();
        }

        public static void UpdateAllCatalogs()
        {
            // The counter is captured by the closure and shared by the three requests.
            int countOfCallBacks = 0;
            Action<bool> callback = delegate(bool catalogsResult)
            {
                // A failed request never increments the counter, so after any failure the count
                // cannot reach 3, and CatalogResult stays false.
                if (!catalogsResult)
                {
                    PlayFabBasicLoader.Instance.CatalogResult = false;
                    return;
                }
                countOfCallBacks++;
                if (countOfCallBacks >= 3)
                    PlayFabBasicLoader.Instance.CatalogResult = true;
            };
            UpdateCatalog(CATALOG_DEFAULT, callback);
            UpdateCatalog(CATALOG_CHESTS, callback);
            UpdateCatalog(CATALOG_CHALLENGES, callback);
        }

        public static void UpdateCatalog(string catalogName = CATALOG_DEFAULT, Action<bool> callBack = null)
        {
            Action<GetCatalogItemsResult> success = delegate(GetCatalogItemsResult result)
            {
                // The indexer adds a new catalog or replaces the whole previous list for that
                // name.
                catalogs[catalogName] = result.Catalog;
                if (callBack != null)
                    callBack(true);
                if (onUpdateCatalog != null)
                    onUpdateCatalog(catalogName);
            };
            Action<PlayFab.PlayFabError> failure = delegate(PlayFab.PlayFabError error)
            {
                Debug.LogError("Update Catalog ERROR: " + error.ErrorMessage);
                PlayFabErrorCtrl.onError(error);
                if (callBack != null)
                    callBack(false);
            };
            var request = new GetCatalogItemsRequest
            {
                CatalogVersion = catalogName
            };
            PlayFab.PlayFabClientAPI.GetCatalogItems(request, success, failure);
        }

        /// <summary>
        /// Linear search of one catalog; returns null if the catalog is not cached or holds no item
        /// with that id.
        /// </summary>
        public static CatalogItem GetCatalogItem(string catalog, string itemId)
        {
            List<CatalogItem> c = GetCatalog(catalog);
            foreach (CatalogItem i in c)
                if (i.ItemId == itemId)
                    return i;
            return null;
        }

        /// <summary>
        /// Searches every cached catalog and returns the first match. If an id exists in several
        /// catalogs, which one is returned depends on dictionary enumeration order.
        /// </summary>
        public static CatalogItem FindCatalogItem(string itemId)
        {
            List<string> keys = new List<string>(catalogs.Keys);
            foreach (string key in keys)
            {
                List<CatalogItem> c = catalogs[key];
                foreach (CatalogItem i in c)
                    if (i.ItemId == itemId)
                        return i;
            }
            return null;
        }

        /// <summary>
        /// Same search limited to one catalog; an unknown catalog id gives null rather than an
        /// error.
        /// </summary>
        public static CatalogItem FindCatalogItem(string itemId, string catalogId)
        {
            if (!catalogs.ContainsKey(catalogId))
                return null;
            List<CatalogItem> c = catalogs[catalogId];
            foreach (CatalogItem i in c)
                if (i.ItemId == itemId)
                    return i;
            return null;
        }
    }
}
