/*
 * Drives one shop entry built from a PlayFab catalog item. On enable it looks up the item by
 * catalogId and productId. InitItem then builds the graphic, marks exclusive and premium state,
 * renames the GameObject and shows or hides a price. IsAvailable and IsValideItemByPlatform decide
 * from tags, custom data, inventory and season whether the entry is offered at all. Tag strings
 * and custom-data keys are shared constants, so callers and subclasses test the same values.
 */
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.UGUI {

  public class ShopProductUIHandler : MonoBehaviour, IPointerClickHandler {

    public delegate void OnClickDelegate(ShopProductUIHandler handler);

    public const string TAG_CODE_PLATFORM_IOS         = "ios";
    public const string TAG_CODE_PLATFORM_ANDROID     = "android";
    public const string TAG_CODE_EXCLUSIVE            = "exclusive";
    public const string TAG_CODE_REWARD               = "reward";
    public const string TAG_CODE_UNIQUE_REWARD        = "unique-reward";
    public const string CUSTOM_DATA_CODE_AVAILABLE_FROM_SEASON = "AvailableFromSeason";
    public const string CUSTOM_DATA_CODE_SORTING_NAME = "SortName";

    public const string TAG_REMOVED_ITEM              = "remove";
    public const string TAG_HIDED_ITEM                = "hide";
    public const string TAG_COMMON_NOW_ITEM           = "common-now";

    public const string TAG_PROVIDER_LEGENDARY        = "legendary";
    public const string TAG_PROVIDER_DAILY_REWARD     = "daily-reward";
    public const string TAG_PROVIDER_PREMIUM_HAT      = "premium-hat";

    /// <summary>
    /// Catalog version passed to every catalog lookup in this class.
    /// </summary>
    public string catalogId = "5";

    public OnClickDelegate onClick;
    public GameObject priceObj;
    public GameObject priceGDSprite;
    public GameObject priceMOSprite;
    public GameObject priceRMObj;
    public GameObject exclusiveObj;
    
    public string productId;
    public bool exclusiveItem;
    public bool defaultItem;
    public bool vkExclusive;
    protected bool isPremiumItem;

    /// <summary>
    /// Stays null until SetExclusiveItemProvider finds a provider tag, and nothing in this class
    /// resets it to null.
    /// </summary>
    public ExclusiveItemProvider? ItemProvider;

    // if not seted - create graphic from playfab
    [Header("if not seted - create graphic from playfab")]
    public GameObject graphicObject;

    public bool          IsRemoved          { get; private set; }
    public bool          IsVirtualCurrency  { get; protected set; }
    public string        ProductCurrencyName{ get; protected set; }
    public uint          ProductPrice       { get; protected set; }
    /// <summary>
    /// 1 for every currency except RM, which uses 100, so ShowPrice turns a stored RM price of 199
    /// into 1.99.
    /// </summary>
    public float         DividePriceTo      { get; protected set; }

    protected bool        selected;
    protected Transform   glow;

    public void OnPointerClick(PointerEventData eventData) {
      if (onClick == null) return;

      onClick(this);
    }

    /// <summary>
    /// Filters by tags, and a null tag list passes everywhere. On Android an item passes unless it
    /// carries only the ios tag, and on iPhone unless it carries only the android tag. An item with
    /// both tags passes on both. On any other runtime platform a non-null tag list returns false,
    /// e.g. an empty list in the editor.
    /// </summary>
    public static bool IsValideItemByPlatform(CatalogItem catalogItem) {

      if (catalogItem.Tags == null) {
        return true;
      }

      bool containsItemForAndroid = catalogItem.Tags.Contains(TAG_CODE_PLATFORM_ANDROID);
      bool containsItemForIos     = catalogItem.Tags.Contains(TAG_CODE_PLATFORM_IOS);
      if (Application.platform == RuntimePlatform.Android) {
        if (containsItemForAndroid || !containsItemForIos) {
          return true;
        }
      }
      if (Application.platform == RuntimePlatform.IPhonePlayer) {
        if (!containsItemForAndroid || containsItemForIos) {
          return true;
        }
      }
      return false;
    }

    public bool Selected {
      get {
        return selected;
      }
      set {
        // An unchanged value returns early, so a running tween is not restarted.
        if (selected == value) return;

        selected = value;
        // Selected entries tween to full scale over 0.2 seconds, and deselected ones to three
        // quarters.
        if (value) {
          ScaleTweenerReplace.Begin(gameObject, 0.2f, Vector3.one);
        } else {
          ScaleTweenerReplace.Begin(gameObject, 0.2f, Vector3.one * 0.75f);
        }
      }
    }

    protected virtual void Start() {
      // Only a scale of exactly one is reduced to 0.8, so a scale already changed before Start is
      // kept.
      if (transform.localScale == Vector3.one)  transform.localScale = Vector3.one * 0.8f;
    }

#region Override methods
    public virtual void Refresh() {
      OnEnable();
    }

    /// <summary>
    /// Checks run in order and the first match decides. Hide or remove tags mark the entry removed
    /// and reject it. Unique rewards pass if a provider tag is found, if tagged common-now, or if
    /// the player owns the item. Rewards with custom data pass if owned or if the season rule
    /// allows. Anything else passes.
    /// </summary>
    public virtual bool IsAvailable(CatalogItem catalogItem) {
      if (catalogItem != null && catalogItem.Tags != null) {

        if (catalogItem.Tags.Contains(TAG_HIDED_ITEM) || catalogItem.Tags.Contains(TAG_REMOVED_ITEM)) {
          IsRemoved = true;
          return false;
        }

        if (catalogItem.Tags.Contains(TAG_CODE_UNIQUE_REWARD)) {
          SetExclusiveItemProvider(catalogItem.Tags);
          if (ItemProvider != null) return true;
          if (catalogItem.Tags.Contains(TAG_COMMON_NOW_ITEM)) return true;

          return PlayerHasItem(catalogItem);
        }

        if (catalogItem.Tags.Contains(TAG_CODE_REWARD) && !string.IsNullOrEmpty(catalogItem.CustomData)) {
          if (PlayerHasItem(catalogItem)) {
            return true;
          }

          var customData = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);
          if (customData != null && customData.ContainsKey(CUSTOM_DATA_CODE_AVAILABLE_FROM_SEASON)) {
            // The value is read as a string, and Convert.ToInt32 gives 0 for null. For example, a
            // required season of 3 fails in season 2 and passes in season 3 or 4, and an unknown
            // current season (null) always fails.
            int seasonRequired = System.Convert.ToInt32(customData[CUSTOM_DATA_CODE_AVAILABLE_FROM_SEASON] as string);
            int? currentSeasonIndex = PlayFabSeasonCtrl.GetCurrentSeasonIndex();
            return currentSeasonIndex != default(int?) && currentSeasonIndex >= seasonRequired;
          } else {
            return true;
          }
        }
      }
      return true;
    }

    protected virtual void OnEnable() {
      CatalogItem catalogItem = null;
      catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(catalogId, productId);
      // With defaultItem set, a missing item becomes a bare CatalogItem holding only version and
      // id, so the entry still gets a graphic. Otherwise nothing is initialized.
      if (catalogItem == null) {
        Debug.Log("Can't find product: " + productId + " in catalog" + catalogId);
        if (defaultItem) {
          catalogItem = new CatalogItem();
          catalogItem.CatalogVersion = catalogId;
          catalogItem.ItemId = productId;
        } else {
          return;
        }
      }
      InitItem(catalogItem);
    }

    protected virtual void InitItem(CatalogItem catalogItem) {
      if (catalogItem?.Tags != null) {
        // Removed or hidden items stop here, before any graphic or price is created.
        if (catalogItem.Tags.Contains(TAG_HIDED_ITEM) || catalogItem.Tags.Contains(TAG_REMOVED_ITEM)) {
          IsRemoved = true;
          return;
        }
      }

      InitGraphic(catalogItem);

      if (catalogItem.Tags != null && catalogItem.Tags.Contains(TAG_CODE_EXCLUSIVE)) {
        exclusiveItem = true;
        SetExclusiveItemProvider(catalogItem.Tags);
        if (catalogItem.Tags.Contains(TAG_PROVIDER_PREMIUM_HAT)) {
          isPremiumItem = true;
        }
      }

      // The product id names the GameObject unless custom data supplies a SortName, which replaces
      // it.
      gameObject.name = productId;
      if (!string.IsNullOrEmpty(catalogItem.CustomData)) {
        var customData = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);
        if (customData != null && customData.ContainsKey(CUSTOM_DATA_CODE_SORTING_NAME)) {
          gameObject.name = customData[CUSTOM_DATA_CODE_SORTING_NAME] as string;
        }
      }

      bool showRMCurrency = catalogItem.RealCurrencyPrices          != null && catalogItem.RealCurrencyPrices.Count > 0;
      bool showVCurrency  = catalogItem.VirtualCurrencyPrices       != null && catalogItem.VirtualCurrencyPrices.Count > 0;

      if (exclusiveObj)
        exclusiveObj.SetActive(exclusiveItem);

      // Exclusive and default entries never show a price, and neither does an item with no prices.
      if (exclusiveItem || defaultItem
      || (!showVCurrency && !showRMCurrency)) {
        HidePrice();
        return;
      }

      // Real-money prices take precedence over virtual ones, and the first currency key of the
      // chosen dictionary becomes ProductCurrencyName.
      var prices = showRMCurrency ? catalogItem.RealCurrencyPrices : catalogItem.VirtualCurrencyPrices;
      var currencyNames = new System.Collections.Generic.List<string>(prices.Keys);
      if (currencyNames.Count > 0) {
        ProductCurrencyName = currencyNames[0];
        ProductPrice        = prices[ProductCurrencyName];
      }
      DividePriceTo = ProductCurrencyName == "RM" ? 100 : 1;

      ShowPrice(catalogItem);
    }

    protected virtual void SetExclusiveItemProvider(System.Collections.Generic.List<string> tags) {
      // A later matching tag overwrites an earlier one, and a list with no provider tag leaves
      // ItemProvider as it was.
      foreach(var tag in tags) {
        switch(tag) {
          case TAG_PROVIDER_LEGENDARY:
            ItemProvider = ExclusiveItemProvider.LegendaryRank;
            break;
          case TAG_PROVIDER_DAILY_REWARD:
            ItemProvider = ExclusiveItemProvider.DailyReward;
            break;
          case TAG_PROVIDER_PREMIUM_HAT:
            ItemProvider = ExclusiveItemProvider.Premium;
            break;
            
        }
      }
    }

    protected virtual void ShowPrice(CatalogItem catalogItem) {
      // Both price objects are hidden first, so at most one ends up visible.
      HidePrice();
      // Items the purchase module knows show the store's localized price, activated only once the
      // purchaser is ready. All other items show the catalog price with an MO or GD icon.
      if (Network.Purchases.PurchaseModule.IsPurchasableItem(productId)) {
        if (!priceRMObj) return;

        priceRMObj.GetComponentInChildren<Text>().text = Network.Purchases.PurchaseModule.GetProductLocalizedInfo(productId);
        priceRMObj.SetActive(Network.Purchases.PurchaseModule.IsPurchaserReady);

      } else {
        if (!priceObj) return;

        priceObj.SetActive(true);
        priceObj.GetComponentInChildren<Text>().text = ((float)ProductPrice / DividePriceTo).ToString("G");
        if (priceMOSprite)
          priceMOSprite.SetActive(ProductCurrencyName == "MO");
        if (priceGDSprite)
          priceGDSprite.SetActive(ProductCurrencyName == "GD");
      }
    }

    protected virtual void HidePrice() {
      if (priceObj) {
        priceObj.SetActive(false);
      }
      if (priceRMObj) {
        priceRMObj.SetActive(false);
      }
    }

    protected virtual void InitGraphic(CatalogItem catalogItem) {
      // A graphic assigned in the inspector is kept. Otherwise UIFactory builds one under this
      // GameObject.
      if (graphicObject) return;

      graphicObject = UIFactory.CreateItem(catalogItem, gameObject, UIFactory.GraphicType.ShopProduct, CreatingChestCallback);
    }

    void CreatingChestCallback(GameObject target) {
      // Moves the first child to sibling index 1. UGUI draws later siblings on top, so this
      // changes which of the first two children is drawn over the other.
      gameObject.transform.GetChild(0).SetSiblingIndex(1);
    }
#endregion

    /// <summary>
    /// Ownership means only that the inventory holds an entry with this item's id.
    /// </summary>
    protected virtual bool PlayerHasItem(CatalogItem catalogItem) {
      var entry = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);
      return entry != null;
    }

    public virtual bool IsPlayerHasItemToReadyForCreation(CatalogItem catalogItem) {
      return !PlayerHasItem(catalogItem);
    }

    /// <summary>
    /// Looks up this entry's catalog item and returns true when the player does not own it.
    /// </summary>
    public bool IsPlayerHasItemToReadyForCreation() {
      var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(catalogId, productId);
      return IsPlayerHasItemToReadyForCreation(catalogItem);
    }

    /// <summary>
    /// Reward-tagged items are never collectible. Otherwise only a ShopCollectedProductUIHandler or
    /// a subclass of it counts.
    /// </summary>
    public virtual bool IsCollectibleItem() {
      var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(catalogId, productId);
      if (catalogItem != null && catalogItem.Tags != null && catalogItem.Tags.Contains(TAG_CODE_REWARD)) {
        return false;
      } else {
        return this is ShopCollectedProductUIHandler;
      }
    }
  }
}
