/*
 * Handles shop entries for collectible items that are gathered in parts and then created. The
 * player's inventory item counts the parts collected in RemainingUses. The catalog custom data key
 * MaxCountLimit gives how many parts are needed. A "created" flag in the inventory item's custom
 * data marks the item as owned. InitItem combines these into a ShopState, a progress slider and
 * the price display, and ShowPrice scales the price down by the share of parts already held.
 * PlayerHasItem also reassigns the partsItem field, so it shares that state with InitItem.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;
using UnityEngine;
using UnityHashTable = ExitGames.Client.Photon.Hashtable;
using SolleTia.BackEnd;

namespace UI.UGUI
{
    public class ShopCollectedProductUIHandler : ShopProductUIHandler
    {
        public enum ShopState
        {
            NotReady = 0,
            Purchased = 50,
            ReadyForBye = 100,
            ReadyForCreate = 200
        }

        /// <summary>
        /// Only catalog items carrying this tag are counted by parts. Without it, any inventory
        /// entry counts as a full item.
        /// </summary>
        public const string TAG_CODE_COLLECTIBLE_ITEM = "#$%#$%#";
        public const string CUSTOM_DATA_CODE_CREATED = "created";
        public const string CUSTOM_DATA_CODE_MIN_VERSION = "MinVersion";

        [SerializeField]
        protected CardCountSlider progress;

        protected ItemInstance partsItem;
        public ItemInstance PartsItem { get { return partsItem; } }

        protected ShopState state;
        public ShopState State { get { return state; } }

        [SerializeField]
        protected Animator progressAnimator;

        /// <summary>
        /// Returns how many held parts exceed MaxCountLimit. With a limit of 10 and 13 remaining
        /// uses it returns 3. It returns 0 when the item, catalog entry, tags, custom data, limit
        /// or use count is missing, or when the count is within the limit.
        /// </summary>
        public static int CountExcessParts(ItemInstance item)
        {
            if(item == null)
                return 0;

            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);
            if(catalogItem == null || catalogItem.Tags == null || string.IsNullOrEmpty(catalogItem.CustomData))
                return 0;

            var customData = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);

            if(!customData.ContainsKey("MaxCountLimit"))
                return 0;

            var maxCountLimit = System.Convert.ToInt32(customData["MaxCountLimit"]);

            if (!item.RemainingUses.HasValue || item.RemainingUses.Value <= maxCountLimit)
                return 0;

            return item.RemainingUses.Value - maxCountLimit;
        }

        public static bool ItemIsCreated(ItemInstance item)
        {
            if(item == null || item.CustomData == null)
                return false;

            if (item.CustomData.ContainsKey(CUSTOM_DATA_CODE_CREATED))
                return bool.Parse(item.CustomData[CUSTOM_DATA_CODE_CREATED]);
            return false;
        }

        protected override void InitItem(CatalogItem catalogItem)
        {
            base.InitItem(catalogItem);
            partsItem = null;
            // The inventory item is looked up again on every init, so the value from a previously
            // shown item is not kept.
            partsItem = PlayFabInventoryCtrl.GetItemById(productId);
            if (PlayerHasItem(catalogItem))
            {
                if (progress)
                    progress.gameObject.SetActive(false);
                HidePrice();
                state = ShopState.Purchased;
            }
            else if (exclusiveItem || defaultItem)
            {
                // Default items count as purchased even without an inventory entry. Exclusive ones
                // stay NotReady.
                state = defaultItem ? ShopState.Purchased : ShopState.NotReady;
                if (progress)
                    progress.gameObject.SetActive(false);
                HidePrice();
            }
            else
            {
                // Custom data and tags are read from the catalog controller's copy for catalogId,
                // not from the passed item.
                var fullCatalogItem = PlayFabCatalogsCtrl.GetCatalogItem(catalogId, productId);
                if (fullCatalogItem == null)
                {
                    Debug.LogError("Can't find product: " + productId + " in catalog" + catalogId);
                    state = ShopState.NotReady;
                    return;
                }
                var data = JsonWrapper.DeserializeObject<JsonObject>(fullCatalogItem.CustomData);
                if (data == null)
                {
                    Debug.LogError("miss data: " + productId);
                    state = ShopState.NotReady;
                    return;
                }
                // Reward-tagged items only hide the progress bar. state is not assigned here, so
                // it keeps its earlier value.
                if (fullCatalogItem.Tags != null && fullCatalogItem.Tags.Contains(TAG_CODE_REWARD))
                {
                    if (progress)
                        progress.gameObject.SetActive(false);
                }
                else
                {
                    var currentMax = 0;
                    if (data.ContainsKey("MaxCountLimit"))
                        currentMax = System.Convert.ToInt32(data["MaxCountLimit"]);
                    var currentCount = 0;
                    if (partsItem != null && partsItem.RemainingUses.HasValue)
                        currentCount = partsItem.RemainingUses.Value;
                    if (ItemReadyForCreation(fullCatalogItem))
                    {
                        state = ShopState.ReadyForCreate;
                        // progressAnimator must be assigned for any item that reaches this branch.
                        progressAnimator.Play("CardProgression-ReadyToCraft", -1, 0);
                    }
                    else
                    {
                        // VirtualCurrencyPrices comes from the passed item and must be non-null
                        // here.
                        state = catalogItem.VirtualCurrencyPrices.Count > 0 ? ShopState.ReadyForBye : ShopState.NotReady;
                    }

                    // A limit of 0 or 1 hides the bar. A limit of 5 with 3 parts held calls
                    // SetProgress(3, 5).
                    if (currentMax <= 1)
                    {
                        if(progress)
                           progress.gameObject.SetActive(false);
                    }
                    else
                    {
                        SetProgress(currentCount, currentMax);
                    }

                }
            }
        }

        protected override void ShowPrice(CatalogItem catalogItem)
        {
            // Example: price 100, MaxCountLimit "4" and 1 part held give floor(100 * 3 / 4) = 75.
            // Holding 4 or more parts leaves the price unchanged.
            var playerItem = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);
            if (playerItem != null && catalogItem.Tags != null
                && catalogItem.Tags.Contains(TAG_CODE_COLLECTIBLE_ITEM)
                && playerItem.RemainingUses.HasValue)
            {
                JsonObject data = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);
                int maxUses = 1;
                if (data.ContainsKey("MaxCountLimit"))
                    int.TryParse(data["MaxCountLimit"] as string, out maxUses);

                if (playerItem.RemainingUses.Value < maxUses)
                    ProductPrice = (uint)Mathf.FloorToInt(ProductPrice * (float)(maxUses - playerItem.RemainingUses.Value) / maxUses);
            }
            base.ShowPrice(catalogItem);
        }

        /// <summary>
        /// Returns true when a collectible has at least MaxCountLimit parts, or for any inventory
        /// item that is not part-counted. Returns false when the catalog or inventory item is
        /// missing. A limit that fails to parse becomes 0, so the check then passes.
        /// </summary>
        protected virtual bool ItemReadyForCreation(CatalogItem catalogItem)
        {
            if(catalogItem == null)
                return false;
            var playerItem = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);
            if (playerItem == null)
                return false;
            if (catalogItem.Tags != null
                && catalogItem.Tags.Contains(TAG_CODE_COLLECTIBLE_ITEM)
                && playerItem.RemainingUses.HasValue)
            {
                JsonObject data = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);
                int maxUses = 1;
                if (data.ContainsKey("MaxCountLimit"))
                    int.TryParse(data["MaxCountLimit"] as string, out maxUses);

                if (playerItem.RemainingUses.Value >= maxUses)
                    return true;
                else
                    return false;
            }
            else
            {
                return true;
            }
        }

        public bool IsPlayerHasItem(CatalogItem catalogItem)
        {
            return PlayerHasItem(catalogItem);
        }
        
        /// <summary>
        /// Non-collectible items, and collectibles with no use count, count as owned as soon as any
        /// inventory entry exists. Collectibles count only once their created flag is true.
        /// </summary>
        protected override bool PlayerHasItem(CatalogItem catalogItem)
        {
            if (catalogItem == null)
                return false;
            var playerItem = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);
            if (playerItem == null)
                return false;
            if (catalogItem.Tags != null 
                && catalogItem.Tags.Contains(TAG_CODE_COLLECTIBLE_ITEM)
                && playerItem.RemainingUses.HasValue)
            {
                // Side effect: partsItem is overwritten with this catalog item's inventory entry,
                // which InitItem also reads.
                partsItem = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);
                if(partsItem.CustomData == null)
                    return false;
                if (partsItem.CustomData.ContainsKey(CUSTOM_DATA_CODE_CREATED))
                    return bool.Parse(partsItem.CustomData[CUSTOM_DATA_CODE_CREATED]);
                return false;
            }
            else
                return true;
        }
        
        public override bool IsPlayerHasItemToReadyForCreation(CatalogItem catalogItem)
        {
            // True for collectibles that have enough parts but have not been created yet.
            return !PlayerHasItem(catalogItem) && ItemReadyForCreation(catalogItem);
        }

        void SetProgress(int current, int max)
        {
            if(!progress)
                return;

            progress.gameObject.SetActive(true);
            progress.SetCounter(max, current, current);

            // The price is hidden once the held parts reach the limit, for example 5 of 5.
            if(current >= max)
            {
                HidePrice();
            }
        }

        /// <summary>
        /// An item passes unless its custom data holds a MinVersion that
        /// PhotonNet.ValidateGameVersion rejects. A null item, empty custom data or a null
        /// deserialization result all count as available.
        /// </summary>
        public override bool IsAvailable(CatalogItem catalogItem)
        {
            if (!base.IsAvailable(catalogItem))
                return false;
            
            if(catalogItem == null)
                return true;

            if(string.IsNullOrEmpty(catalogItem.CustomData))
                return true;

            var data = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);

            if(data == null)
                return true;

            if(data.ContainsKey(CUSTOM_DATA_CODE_MIN_VERSION))
            {
                return PhotonNet.ValidateGameVersion(data[CUSTOM_DATA_CODE_MIN_VERSION] as string);
            }

            return true;
        }

    }
}
