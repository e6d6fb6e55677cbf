/*
 * Runs a horizontally scrolling shop screen. Menu buttons pick a category from the nested tree in
 * shopInfoContainer. Each pick hides the handlers of the categories shown before, then builds or
 * reactivates product handlers for the new category, its parent categories and its first
 * subcategory, and snaps the scroll to a starting product. Update turns the scroll position into a
 * product index and selects that product, and UpdateButtons decides which action buttons appear
 * for it. Both BuyCallBack overloads end in CompletePurchase, which clears the WaitForPurchase
 * flag that locks scrolling and category changes. Offers and Premium show their own panels instead
 * of the product grid.
 */
using System.Collections.Generic;
using System.Linq;
using SolleTia.BackEnd;
using Core;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using Tutorial.DynamicTutorial;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI.Offers;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace UI.UGUI
{
    /// <summary>
    /// The selected category name is static, so the category flags below are shared by every
    /// instance and keep their value while the panel is disabled.
    /// </summary>
    public class ShopPanel : MonoBehaviour
    {
        /// <summary>
        /// These names are compared with ShopCategory.Name. Four of them feed the static selection
        /// flags, and CLOTHES_CATEGORY makes GetCurrentHatSctollPosition look for equipped clothes.
        /// </summary>
        private const string OFFERS_CATEGORY = "Offers";
        private const string CLOTHES_CATEGORY = "Wardrobe";
        private const string PREMIUM_CATEGORY = "Premium";
        private const string SOFT_CATEGORY = "Details";
        private const string HARD_CATEGORY = "Money";

        /// <summary>
        /// The three ads buttons are only switched on while buttonsHolder is active, and
        /// UpdateButtons picks the one that matches the selected category.
        /// </summary>
        public AdsButton freeSoftAdsButton;
        public AdsButton freeHardAdsButton;
        public AdsButton premiumAdsButton;
        public GameObject buttonsHolder;
        
        /// <summary>
        /// Activated by OnPremiumAdsButtonClick when the premium ads button's last condition check
        /// failed.
        /// </summary>
        public GameObject noPremiumAdsWarning;

        /// <summary>
        /// Passed to OnMenuClickByName on every OnEnable. If no category in the tree has this name,
        /// nothing is selected.
        /// </summary>
        public string defaultCategoryName = "Money";
        
        public GameObject rankPrefab;
        public GameObject rankHolder;
        /// <summary>
        /// Cache for the rank view. It is created under rankHolder on first read, and while it
        /// stays null each read tries again.
        /// </summary>
        private RankUIHandler savedRank;
        private RankUIHandler Rank
        {
            get
            {
                if(savedRank == null)
                    savedRank = UIHelper.AddChild(rankHolder, rankPrefab)?.GetComponent<RankUIHandler>();
                return savedRank;
            }
        }

        public GameObject premiumContentPrefab;
        public GameObject premiumContentHolder;

        /// <summary>
        /// Maps the handlerType string from a catalog item's custom data to the prefab that
        /// displays it. GetPrefabForCatalogItem takes the first entry that matches.
        /// </summary>
        public List<TypedPrefab> tagedPrefabs = new List<TypedPrefab>();

        public ShopInfoContainer shopInfoContainer;

        /// <summary>
        /// Disabled by the WaitForPurchase setter while a purchase or creation is pending.
        /// </summary>
        public ScrollRectHorizontalWithScrollOnTapContent scroll;
        /// <summary>
        /// Parent of the product handlers of every category. Indexes are counted over its active
        /// children only, so handlers of hidden categories do not shift them.
        /// </summary>
        public GameObject grid;
        
        public Text btnBuyPriceLabel;
        public GameObject btnBuy;
        public GameObject btnGetInfo;
        public GameObject btnTakeOn;
        public GameObject btnTakeOff;

        public GameObject progressionSprite;

        /// <summary>
        /// Default scroll target when a category opens. OnMenuClick clamps it into the product
        /// range.
        /// </summary>
        public int firstIndex = 1;

        [SerializeField]
        private GameObject shopScrollView;

        [Space]
        public List<ShopProductUIHandler> products = new List<ShopProductUIHandler>();
        
        protected bool _waitForPurchase = false;

        protected ShopProductUIHandler selectedProduct = null;
        /// <summary>
        /// The index Update last acted on, so OnSnapItemEnded runs only when the index changes.
        /// Starting at -1 makes the first frame select a product.
        /// </summary>
        protected int lastIndex = -1;

        private static string selectedCategoryName;

        /// <summary>
        /// Categories whose handlers are visible now. HideCurrentCategoriesTree hides all of them
        /// and empties the list before a new selection.
        /// </summary>
        protected List<ShopCategory> _showedCategories = new List<ShopCategory>();

        public static bool OffersCategorySelected => selectedCategoryName == OFFERS_CATEGORY;
        public static bool PremiumsCategorySelected => selectedCategoryName == PREMIUM_CATEGORY;
        public static bool SoftCategorySelected => selectedCategoryName == SOFT_CATEGORY;
        public static bool HardCategorySelected => selectedCategoryName == HARD_CATEGORY;

        private OffersPanel offersPanel;
        private PremiumInfoPanel premiumPanel;
        [SerializeField] private OffersPopupPanel offersPopupPanel;

        /// <summary>
        /// offersPanel must sit on the same GameObject. The static offers event subscribed here is
        /// removed in OnDestroy. Each category's Init receives the whole top-level category list.
        /// </summary>
        private void Awake()
        {
            offersPanel = GetComponent<OffersPanel>();

            if (offersPanel == null)
            {
                Debug.LogError("What's wrong with offers panel!");
            }
           
            OffersPanel.OnWaitForBuyOfferStatusChanged += OnWaitForBuyOfferStatusChanged;

            InitializePremiumPanel();
            InitializeAdsButtons();

            foreach (var category in shopInfoContainer.categories)
            {
                category.Init(shopInfoContainer.categories);
            }
        }
        
        /// <summary>
        /// Replaces any existing child of the holder with a fresh premium panel, which stays hidden
        /// until OnClickPremiums shows it.
        /// </summary>
        private void InitializePremiumPanel()
        {
            premiumContentHolder.DestroyAllChilds();

            var premiumPanelGO = UIHelper.AddChild(premiumContentHolder, premiumContentPrefab);
            premiumPanel = premiumPanelGO.GetComponent<PremiumInfoPanel>();
            premiumPanel.Hide();

            if (premiumPanel == null)
            {
                Debug.LogError("What's wrong with premiums panel!");
            }
        }

        private void InitializeAdsButtons()
        {
            freeSoftAdsButton.InitializeAdsButton(AdsCtrl.AdsType.GetSoftCurrencyAds);
            freeHardAdsButton.InitializeAdsButton(AdsCtrl.AdsType.GetHardCurrencyAds);
            // Only the premium button gets a click handler and a condition. Its condition passes
            // only when the user already has premium.
            premiumAdsButton.InitializeAdsButton(AdsCtrl.AdsType.PremiumProlongAds, null, OnPremiumAdsButtonClick);
            premiumAdsButton.AddConditionForButton(PremiumProlongAdsCondition);
        }

        /// <summary>
        /// Mirrors the offers panel's waiting state, so scrolling and category switches also lock
        /// while an offer purchase runs.
        /// </summary>
        private void OnWaitForBuyOfferStatusChanged(bool status)
        {
            WaitForPurchase = status;
        }

        private void Start()
        {
            // Subscribed in Start and removed in OnDestroy, not in OnEnable/OnDisable, so
            // inventory updates and logout are handled even while the panel is disabled.
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
            PlayFabLoginCtrl.onLogOut += OnLogoutClearItems;
        }

        private void Update()
        {   
            // Any open offers popup is closed on every frame while this panel is active.
            if (offersPopupPanel.IsOpened)
            {
                offersPopupPanel.HideWindow();
            }
            
            // The offers and premium views do not use the product grid, so scroll-based selection
            // is skipped for them.
            if (OffersCategorySelected || PremiumsCategorySelected)
                return;  
            
            float position = scroll.horizontalNormalizedPosition;
            // Maps the scroll's normalized position (0..1) to a product index. Example: 5 products
            // at position 0.6 give Lerp(0, 4, 0.6) = 2.4, which rounds to index 2. With one
            // product it is always 0. With an empty list there is nothing to select.
            if (products.Count == 0)
                return;
            int index = Mathf.RoundToInt(Mathf.Lerp(0, products.Count - 1, position));

            // For example, scrolling from index 2 to 3 calls OnSnapItemEnded(3) once. Later frames
            // that still map to 3 do nothing.
            if (index != lastIndex)
            {
                lastIndex = index;
                OnSnapItemEnded(index);
            }
        }

        /// <summary>
        /// The index counts active children of the grid, and it is expected to match the order of
        /// products. The handler found there becomes selected and the previous one is deselected.
        /// Refresh runs only when the selection changes, but the buttons are updated every time.
        /// </summary>
        private void OnSnapItemEnded(int index)
        {
            GameObject child = grid.transform.GetActiveChildGameObjectByIndex(index);

            ShopProductUIHandler product = child.GetComponent<ShopProductUIHandler>();

            if(selectedProduct != product)
            {
                if (selectedProduct != null)
                {
                    selectedProduct.Selected = false;    
                }

                product.Selected = true;
                selectedProduct = product;

                product.Refresh();
            }
            UpdateButtons();
        }

        protected void OnDestroy()
        {
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;
            PlayFabLoginCtrl.onLogOut -= OnLogoutClearItems;
            OffersPanel.OnWaitForBuyOfferStatusChanged -= OnWaitForBuyOfferStatusChanged;
        }

        /// <summary>
        /// Registers the panel and requests catalog "5" if it is still empty. It also clears any
        /// pending state, selects the default category, listens for purchaser initialisation and
        /// starts the ticket coroutine for shop purchases. OnDisable undoes the registration, the
        /// subscription and the coroutine.
        /// </summary>
        protected void OnEnable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Shop, true);

            if (PlayFabCatalogsCtrl.GetCatalog("5").Count <= 0)
            {
                PlayFabCatalogsCtrl.UpdateCatalog("5", null);
            }

            // Must be cleared before OnMenuClickByName, because OnMenuClick returns early while a
            // purchase is pending.
            WaitForPurchase = false;

            Rank?.Show(false);

            OnMenuClickByName(defaultCategoryName);
            PurchaseModule.OnInitializeCallback += OnInitializePurchaser;
            // Results of tickets created by OnBuy for purchasable items come back through
            // BuyCallBack.
            SmartPurchasableItemManager.StartPurchaseCoroutine(PurchaseTicket.TicketType.Shop, BuyCallBack);

            CurrencyDisplay.ActiveteBuyCurrencyButtons(false);
        }

        protected void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Shop, false);
            CurrencyDisplay.ActiveteBuyCurrencyButtons(true);
            PurchaseModule.OnInitializeCallback -= OnInitializePurchaser;
            SmartPurchasableItemManager.StopPurchaseCoroutine(PurchaseTicket.TicketType.Shop);
        }

        /// <summary>
        /// Ignored while a purchase is pending. Clothes are saved before the panel is popped, and
        /// then a suitable tutorial is raised.
        /// </summary>
        public void OnBack()
        {
            if(WaitForPurchase)
                return;

            PlayFabClothesCtrl.SaveClothes();

            WindowManager.PopCurrentPanel();
            
            DynamicTutorialsController.Instance?.RaiseSuitableTutorial();
        }
        
        /// <summary>
        /// Buys a given product and reports the outcome to callback. A null product reports false
        /// at once. If no item in the product's catalog has its productId, nothing is bought and
        /// callback is not called. Example shortfall: price 150 with a balance of 100 shows an
        /// insufficient funds window for 50 and reports false.
        /// </summary>
        public void OnBuyChipChest(ShopProductUIHandler product, System.Action<bool> callback)
        {
            if(product == null)
            {
                callback.Invoke(false);
                return;
            }

            foreach(var catalogItem in PlayFabCatalogsCtrl.GetCatalog(product.catalogId))
            {
                if(catalogItem.ItemId == product.productId)
                {
                    WaitForPurchase = true;

                    if((int)product.ProductPrice > PlayFabUserInfoCtrl.GetCurrency(product.ProductCurrencyName)) 
                    {
                        NotificationViewManager.ShowInsufficientFundsWindow((int)product.ProductPrice - PlayFabUserInfoCtrl.GetCurrency(product.ProductCurrencyName));
                        WaitForPurchase = false;
                        callback.Invoke(false);
                        return;
                    }

                    // Runs the panel's ItemInstance completion first, so the waiting state and
                    // buttons are restored before the caller's callback sees the same result.
                    var purchaseCallBack = new PlayFabPurchaseCtrl.PurchaseCallBack((bool result, List<ItemInstance> items, PlayFab.PlayFabError error) =>
                    {
                        BuyCallBack(result, items, error);
                        callback?.Invoke(result);
                    });
                    
                    // Collectible items are bought by id with an explicit currency and price.
                    // Other items are bought with the whole catalog item.
                    if (product.IsCollectibleItem())
                    {
                        PlayFabPurchaseCtrl.PurchaseCollectableItem(catalogItem.ItemId, catalogItem.CatalogVersion, product.ProductCurrencyName, (int)product.ProductPrice, purchaseCallBack);
                    }
                    else
                    {
                        PlayFabPurchaseCtrl.PurchaseItem(catalogItem, purchaseCallBack);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Buys the selected product. Items known to PurchaseModule go through a shop ticket with
        /// no currency check, and WaitForPurchase stays true until BuyCallBack runs. Other items go
        /// through the same currency check and PlayFab calls as OnBuyChipChest.
        /// </summary>
        public void OnBuy()
        {
            if (selectedProduct == null)
                return;

            foreach(var catalogItem in PlayFabCatalogsCtrl.GetCatalog(selectedProduct.catalogId))
            {
                if(catalogItem.ItemId == selectedProduct.productId)
                {
                    WaitForPurchase = true;

                    if (PurchaseModule.IsPurchasableItem(catalogItem.ItemId))
                        SmartPurchasableItemManager.CreateBuyTicket(catalogItem.ItemId, PurchaseTicket.TicketType.Shop);
                    else
                    {
                        if ((int) selectedProduct.ProductPrice > PlayFabUserInfoCtrl.GetCurrency(selectedProduct.ProductCurrencyName))
                        {
                            NotificationViewManager.ShowInsufficientFundsWindow((int)selectedProduct.ProductPrice - PlayFabUserInfoCtrl.GetCurrency(selectedProduct.ProductCurrencyName));
                            WaitForPurchase = false;
                            // Leaves the loop: the matching item was found, and the purchase is
                            // abandoned after the funds window.
                            break;
                        }

                        if (selectedProduct.IsCollectibleItem())
                            PlayFabPurchaseCtrl.PurchaseCollectableItem(catalogItem.ItemId, catalogItem.CatalogVersion, selectedProduct.ProductCurrencyName, (int) selectedProduct.ProductPrice, BuyCallBack);
                        else
                            PlayFabPurchaseCtrl.PurchaseItem(catalogItem, BuyCallBack);
                    }

                    break;
                }
            }
        }
        
        /// <summary>
        /// Completes the purchase whether it failed or not, then shows bought-item info for one
        /// item only. That is the first item whose catalog entry is attached or can be found by
        /// ItemId; items with neither are skipped.
        /// </summary>
        private void BuyCallBack(bool result, List<SmartPurchasableItemManager.BuyedItem> items, PlayFab.PlayFabError error = null)
        {
            CompletePurchase(error);

            if (!result || items == null)
                return;
            
            foreach (var item in items)
            {
                var catalogItem = item.CatalogItem ?? PlayFabCatalogsCtrl.FindCatalogItem(item.ItemId);
                
                if(catalogItem == null)
                    continue;
                
                OfferBoughtInfoPanel.ShowBoughtItemInfo(catalogItem.ItemId);
                
                break;
            }
        }

        /// <summary>
        /// ItemInstance results only restore the panel state and show no bought-item info.
        /// </summary>
        private void BuyCallBack(bool result, List<ItemInstance> items, PlayFab.PlayFabError error = null)
        {
            CompletePurchase(error);
        }
        
        /// <summary>
        /// Clearing WaitForPurchase through the setter re-enables the scroll. The buttons are
        /// updated again after Refresh because the product's state may have changed. A server
        /// InsufficientFunds error shows the funds window with 0, since the shortfall is not known
        /// here.
        /// </summary>
        private void CompletePurchase(PlayFab.PlayFabError error = null)
        {
            WaitForPurchase = false;

            if (selectedProduct != null)
            {
                selectedProduct.Refresh();
            }

            UpdateButtons();

            if (error?.Error == PlayFab.PlayFabErrorCode.InsufficientFunds)
            {
                NotificationViewManager.ShowInsufficientFundsWindow(0);
            }
        }

        /// <summary>
        /// Works only for collected or clothes handlers that hold a PartsItem. It sends that item's
        /// instance id to CreateItem and marks the panel as waiting until CreateCallBack.
        /// </summary>
        public void OnCreate()
        {
            if(selectedProduct is ShopCollectedProductUIHandler)
            {
                var uiHendler = (ShopCollectedProductUIHandler) selectedProduct;
                if (uiHendler.PartsItem != null)
                {
                    PlayFabClothesCtrl.CreateItem(uiHendler.PartsItem.ItemInstanceId, CreateCallBack);
                    WaitForPurchase = true;
                }
            }
            else if(selectedProduct is ShopClothesUIHandler)
            {
                var uiHendler = (ShopClothesUIHandler) selectedProduct;
                if(uiHendler.PartsItem != null)
                {
                    PlayFabClothesCtrl.CreateItem(uiHendler.PartsItem.ItemInstanceId, CreateCallBack);
                    WaitForPurchase = true;
                }
            }
        }

        /// <summary>
        /// The result is ignored. The panel is unlocked and refreshed whether creation succeeded or
        /// not.
        /// </summary>
        private void CreateCallBack(bool result)
        {
            WaitForPurchase = false;

            if(selectedProduct != null)
            {
                selectedProduct.Refresh();
            }

            UpdateButtons();
        }

        /// <summary>
        /// Puts the item on only when the clothes handler is in the ReadyForTakeOn state. The
        /// refresh and button update run regardless.
        /// </summary>
        public void OnTakeOn()
        {
            if(selectedProduct is ShopClothesUIHandler)
            {
                var productTakeOn = (ShopClothesUIHandler) selectedProduct;
                if(productTakeOn.State == ShopClothesUIHandler.ClothesState.ReadyForTakeOn)
                {
                    PlayFabClothesCtrl.TakeOn(productTakeOn.productId);
                }
            }

            if(selectedProduct != null)
            {
                selectedProduct.Refresh();
            }

            UpdateButtons();
        }

        /// <summary>
        /// Takes the item off for any clothes handler without checking its state. UpdateButtons
        /// offers this action only in the ReadyForTakeOff state.
        /// </summary>
        public void OnTakeOff()
        {
            if(selectedProduct is ShopClothesUIHandler)
            {
                PlayFabClothesCtrl.TakeOff(selectedProduct.productId);
            }

            if(selectedProduct != null)
            {
                selectedProduct.Refresh();
            }

            UpdateButtons();
        }

        /// <summary>
        /// Every change to the pending state should go through this setter, which keeps the buttons
        /// and scroll in step. The field is set first because UpdateButtons reads _waitForPurchase
        /// directly.
        /// </summary>
        private bool WaitForPurchase
        {
            get { return _waitForPurchase; }
            set
            {
                _waitForPurchase = value;
                UpdateButtons();
                scroll.enabled = !_waitForPurchase;
            }
        }

        /// <summary>
        /// Subscribed to each created handler's onClick. It turns the clicked handler into its
        /// index among the grid's active children.
        /// </summary>
        private void OnClickProduct(ShopProductUIHandler handler)
        {
            int index = grid.transform.GetActiveChildElementIndex(handler.gameObject);
            ScrollToProduct(index);
        }

        /// <summary>
        /// Selects at once instead of waiting for Update. lastIndex is not changed here, so Update
        /// may call OnSnapItemEnded again. That call refreshes only the buttons when it finds the
        /// same product.
        /// </summary>
        private void ScrollToProduct(int activeChildIndex)
        {
            scroll.ScrollTo(activeChildIndex);
            OnSnapItemEnded(activeChildIndex);
        }

        /// <summary>
        /// Searches the whole tree, subcategories included, and ignores unknown names.
        /// </summary>
        public void OnMenuClickByName(string categoryName)
        {
            ShopCategory cat = GetCategory(categoryName, shopInfoContainer.categories);
            if (cat != null)
            {
                OnMenuClick(cat.Button);
            }
        }

        /// <summary>
        /// Unlike OnMenuClick, this does not rebuild products or set _currentMenuBtn. It hides the
        /// grid and shows the offers panel. The offers category is added to _showedCategories so
        /// the next HideCurrentCategoriesTree turns its selector off. selectedCategoryName is set
        /// before UpdateButtons, which then hides the product buttons.
        /// </summary>
        public void OnClickOffers()
        {
            ShopCategory offersCategory = GetCategory(OFFERS_CATEGORY, shopInfoContainer.categories);

            if (offersCategory == null || WaitForPurchase)
                return;

            selectedCategoryName = offersCategory.Name;

            ShowSelectedCategoryButtons(offersCategory);
            HideCurrentCategoriesTree();

             if(offersCategory.ButtonSelector != null)
                offersCategory.ButtonSelector.Active = true;

            shopScrollView.SetActive(false);

            if(!_showedCategories.Contains(offersCategory))
            {
                _showedCategories.Add(offersCategory);                
            }
            UpdateButtons();
            
            premiumPanel.Hide();
            offersPanel.Show();

            offersPanel.ShowedOffers();
        }

        /// <summary>
        /// Same flow as OnClickOffers, but it hides the offers panel and shows the premium panel.
        /// </summary>
        public void OnClickPremiums()
        {
            ShopCategory premiumCategory = GetCategory(PREMIUM_CATEGORY, shopInfoContainer.categories);

            if (premiumCategory == null || WaitForPurchase)
                return;

            selectedCategoryName = premiumCategory.Name;

            ShowSelectedCategoryButtons(premiumCategory);
            HideCurrentCategoriesTree();

            if(premiumCategory.ButtonSelector != null)
                premiumCategory.ButtonSelector.Active = true;

            shopScrollView.SetActive(false);

            if(!_showedCategories.Contains(premiumCategory))
            {
                _showedCategories.Add(premiumCategory);                
            }

            UpdateButtons();

            offersPanel.Hide();
            premiumPanel.ShowPremiumPanel();
        }

        /// <summary>
        /// If OnClickOffers returns early (no offers category or a pending purchase), ScrollToOffer
        /// is still called on the offers panel.
        /// </summary>
        public void ScrollToTargetOffer(string offerId)
        {
            OnClickOffers();
            offersPanel.ScrollToOffer(offerId);
        }

        /// <summary>
        /// Shows the localized description of the selected product's item provider in a window with
        /// a localized close label. Nothing is shown when the provider is null.
        /// </summary>
        public void OnGeted()
        {
            var typeOfBoost = selectedProduct.ItemProvider;
            
            if(typeOfBoost == null)
                return;
            
            var description = selectedProduct.ItemProvider.Value.GetLocalizationDescription();
            var close = Localization.Get("daily_reward_close");
            NotificationViewManager.ShowRedirectToLinkSettingsWindow(Localization.Get(description), null, close);
        }

        /// <summary>
        /// Main category switch, ignored for unknown buttons or while waiting. It hides the old
        /// tree before showing the parents, the category itself and its first subcategory, so
        /// products holds only the new set. Every shown category's handlers are then activated and
        /// refreshed again, and the scroll moves to a starting product.
        /// </summary>
        private void OnMenuClick(GameObject btn)
        {
            ShopCategory newCat = GetCategory(btn, shopInfoContainer.categories);
            if (newCat == null)
                return ;
            
            if(WaitForPurchase)
                return;
            
            offersPanel.Hide();
            premiumPanel.Hide();

            selectedCategoryName = newCat.Name;

            ShowSelectedCategoryButtons(newCat);
            HideCurrentCategoriesTree();
            ShowNewCategoriesTree(newCat);

            shopScrollView.SetActive(true);

            BasicProductsShow(newCat);
            
            if (!_showedCategories.Contains(newCat))
            {
                _showedCategories.Add(newCat);                
            }

            ShowFirstSubCategory(newCat);
            
            // Remembered for the generic branch of UpdateButtons, which looks the category up from
            // this button.
            _currentMenuBtn = btn;

            UpdateButtons();

            foreach(var catElement in _showedCategories)
            {
                foreach(var handler in catElement.Handlers)
                {
                    handler.gameObject.SetActive(true);
                    handler.Refresh();
                }
            }

            var currentSctollPosition = GetCurrentHatSctollPosition(newCat);

            if(products != null && products.Count > 0)
            {
                // Example: firstIndex 1 with a single product is clamped to 0. With no products,
                // the else branch clears the selection.
                ScrollToProduct(Mathf.Clamp(currentSctollPosition, 0, products.Count - 1));
            }
            else
            {
                selectedProduct = null;
            }
        }

        /// <summary>
        /// Returns firstIndex except for the wardrobe. There, equipped clothes are taken in
        /// EquipmentManager.Clothes order, and the first one with a matching handler in the grid
        /// gives that handler's active-child index.
        /// </summary>
        private int GetCurrentHatSctollPosition(ShopCategory currentCategory)
        {
            if (currentCategory.Name != CLOTHES_CATEGORY)
                return firstIndex;

            var clothes = EquipmentManager.Clothes;

            foreach (var clothe in clothes)
            {
                foreach (Transform child in grid.transform)
                {
                    ShopProductUIHandler handler = child.GetComponent<ShopProductUIHandler>();
                    if(handler == null)
                        continue;

                    if(handler.productId == clothe)
                    {
                        return grid.transform.GetActiveChildElementIndex(handler.gameObject);
                    }
                }
            }

            return firstIndex;
        }

        /// <summary>
        /// Only top-level categories are visited. A category with group None leaves all selectors
        /// unchanged. Otherwise, selectors of the same group are shown and those of other groups
        /// are hidden, and categories with group None are skipped.
        /// </summary>
        private void ShowSelectedCategoryButtons(ShopCategory category)
        {
            var selectedGroup = category.ShopGroup;

            if(selectedGroup == ShopGroup.None)
                return;

            foreach(ShopCategory cat in shopInfoContainer.categories)
            {
                if(cat.ShopGroup == ShopGroup.None)
                    continue;

                cat.ButtonSelector.Show = cat.ShopGroup == selectedGroup;
            }
        }

        /// <summary>
        /// Only the first subcategory's products are built and shown. Later subcategories stay
        /// hidden until selected themselves.
        /// </summary>
        private void ShowFirstSubCategory(ShopCategory newCat)
        {
            if(newCat.SubCategories.Count > 0)
            {
                BasicProductsShow(newCat.SubCategories[0]);
                if(!_showedCategories.Contains(newCat.SubCategories[0]))
                {
                    _showedCategories.Add(newCat.SubCategories[0]);                
                }
            }
        }

        /// <summary>
        /// Parent categories' products are shown as well, so the grid holds the parents' items next
        /// to the selected category's items.
        /// </summary>
        private void ShowNewCategoriesTree(ShopCategory newCat)
        {
            foreach (ShopCategory parentCat in newCat.ParentCategories)
            {
                BasicProductsShow(parentCat);
                if (!_showedCategories.Contains(parentCat))
                {
                    _showedCategories.Add(parentCat);
                }
            }
        }

        /// <summary>
        /// BasicProductsHide also removes each category's handlers from products, so the list is
        /// rebuilt only from categories shown afterwards.
        /// </summary>
        private void HideCurrentCategoriesTree()
        {
            foreach (var cat in _showedCategories)
            {
                BasicProductsHide(cat);
            }

            _showedCategories.Clear();
        }

        /// <summary>
        /// Depth-first search that checks a category before its subcategories and returns the first
        /// match, or null.
        /// </summary>
        private ShopCategory GetCategory(GameObject btn, List<ShopCategory> inCategories)
        {
            foreach (ShopCategory categoryElement in inCategories)
            {
                if(categoryElement.Button == btn)
                {
                    return categoryElement;
                }

                ShopCategory element = GetCategory(btn, categoryElement.SubCategories);

                if (element != null)
                {
                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Same search by name. With duplicate names, the first one in depth-first order wins.
        /// </summary>
        private ShopCategory GetCategory(string catName, List<ShopCategory> inCategories)
        {
            foreach (ShopCategory categoryElement in inCategories)
            {
                if(categoryElement.Name == catName)
                {
                    return categoryElement;
                }

                ShopCategory element = GetCategory(catName, categoryElement.SubCategories);

                if (element != null)
                {
                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Purchaser readiness gates the buy button for catalog items tagged "purchasable", so
        /// products and buttons are refreshed once it initialises.
        /// </summary>
        private void OnInitializePurchaser()
        {
            OnUpdateInventory();
        }

        private void OnUpdateInventory()
        {
            if(selectedProduct != null)
                selectedProduct.Refresh();
            UpdateButtons();

            foreach(var product in products)
            {
                product.Refresh();
            }
        }

        /// <summary>
        /// Destroys the handlers of top-level categories and their direct subcategories, and clears
        /// their Handlers lists. The next BasicProductsShow for such a category rebuilds them
        /// because its list is empty.
        /// </summary>
        private void OnLogoutClearItems()
        {
            selectedProduct = null;
            products.Clear();

            foreach(ShopCategory cat in shopInfoContainer.categories)
            {
                foreach(var c in cat.SubCategories)
                {
                    DestroyShopHandlerInCategory(c);
                }

                DestroyShopHandlerInCategory(cat);
            }
        }

        private void DestroyShopHandlerInCategory(ShopCategory category)
        {
            foreach (ShopProductUIHandler handler in category.Handlers)
            {
                if (handler.gameObject != null)
                {
                    Destroy(handler.gameObject);
                }
            }

            category.Handlers.Clear();
        }
        
        /// <summary>
        /// Shows the warning only when the condition checked last for the premium ads button was
        /// false.
        /// </summary>
        private void OnPremiumAdsButtonClick()
        {
            if (!premiumAdsButton.LastConditionCheckResult)
            {
                noPremiumAdsWarning.SetActive(true);
            }
        }
        
        private bool PremiumProlongAdsCondition()
        {
            return PlayFabPremiumCtrl.UserHasPremium();
        }

        /// <summary>
        /// All four action buttons start hidden, and at most one is switched on. The progress
        /// sprite appears only while waiting in grid categories. Waiting, offers and premium return
        /// before any action button or price is set.
        /// </summary>
        private void UpdateButtons()
        {
            bool isOffersPremiumsSelected = OffersCategorySelected || PremiumsCategorySelected;
            
            btnBuy.SetActive(false);
            btnGetInfo.SetActive(false);
            btnTakeOn.SetActive(false);
            btnTakeOff.SetActive(false);

            buttonsHolder.SetActive(SoftCategorySelected || HardCategorySelected || PremiumsCategorySelected);

            if (buttonsHolder.activeSelf)
            {
                freeSoftAdsButton.SetActive(SoftCategorySelected);
                freeHardAdsButton.SetActive(HardCategorySelected);
                premiumAdsButton.SetActive(PremiumsCategorySelected);
            }
            
            progressionSprite.SetActive(_waitForPurchase && !isOffersPremiumsSelected);
                
            if(_waitForPurchase || isOffersPremiumsSelected)
                return;
                
            if(selectedProduct != null)
            {
                if(selectedProduct is ShopClothesUIHandler uiClothesHandler)
                {
                    switch(uiClothesHandler.State)
                    {
                        case ShopClothesUIHandler.ClothesState.ReadyForBye:
                            btnBuy.SetActive(!_waitForPurchase && products != null);
                            break;
                        case ShopClothesUIHandler.ClothesState.ReadyForTakeOn:
                            btnTakeOn.SetActive(true);
                            break;
                        case ShopClothesUIHandler.ClothesState.ReadyForTakeOff:
                            btnTakeOff.SetActive(true);
                            break;
                        case ShopClothesUIHandler.ClothesState.Exclusive:
                            btnGetInfo.SetActive(true);
                            break;
                    }
                }
                else if(selectedProduct is ShopCollectedProductUIHandler)
                {
                    ShopCollectedProductUIHandler cPHandler = (ShopCollectedProductUIHandler) selectedProduct;

                    switch(cPHandler.State)
                    {
                        case ShopCollectedProductUIHandler.ShopState.ReadyForBye:
                            btnBuy.SetActive(!_waitForPurchase && products != null);
                            break;
                        // Collected products ready for creation get no button from this method.
                        case ShopCollectedProductUIHandler.ShopState.ReadyForCreate:
                            break;
                    }
                }
                else
                {
                    // Generic products can be bought unless they are exclusive or default items.
                    // Catalog items tagged "purchasable" also need PurchaseModule to be ready.
                    bool buyReady = !_waitForPurchase && products != null && !selectedProduct.exclusiveItem && !selectedProduct.defaultItem;

                    ShopCategory category = GetCategory(_currentMenuBtn, shopInfoContainer.categories);

                    // When the last menu button no longer resolves to a category, the method
                    // returns before the buy button and price label are set.
                    if(category == null)
                        return;
                    
                    var catalog = PlayFabCatalogsCtrl.GetCatalogItem(selectedProduct.catalogId, selectedProduct.productId);
                    
                    if (catalog?.Tags?.Contains("purchasable") ?? false)
                    {
                        buyReady = buyReady && PurchaseModule.IsPurchaserReady;
                    }
                    
                    btnBuy.SetActive(buyReady);
                }
                // The price is shown divided by DividePriceTo. For example, 199 with a divisor of
                // 100 shows 1.99.
                btnBuyPriceLabel.text = ((float) selectedProduct.ProductPrice / selectedProduct.DividePriceTo).ToString();
            }
        }

        /// <summary>
        /// Handlers are built only while the category has none. They come first from items in the
        /// "chests" and "5" catalogs that carry one of the category's display tags, then from its
        /// prefabs. After that, each call activates and refreshes them, adds them to products
        /// without duplicates, updates special objects, the rank and the selector, reorders the
        /// grid and sorts products by x.
        /// </summary>
        private void BasicProductsShow(ShopCategory category)
        {            
            if(category.Handlers.Count <= 0) 
            {
                foreach (var tag in category.DisplayItemsWithTags)
                {
                    ShowProductsForCatalog(category, tag, PlayFabCatalogsCtrl.GetCatalog("chests"));
                    ShowProductsForCatalog(category, tag, PlayFabCatalogsCtrl.GetCatalog("5"));
                }

                //Отображаем предметы на основе префаба внутри категории
                foreach (GameObject productPrefab in category.Prefabs)
                {
                    ShopProductUIHandler handler = productPrefab.GetComponent<ShopProductUIHandler>();

                    // Removed prefabs are skipped. Availability is checked on the prefab's own
                    // component, with no catalog item, before any instance is made.
                    if(handler.IsRemoved)
                        continue;

                    if(handler.IsAvailable(null))
                    {
                        GameObject uiHanlder = UIHelper.AddChild(grid, productPrefab);

                        ShopProductUIHandler product = uiHanlder.GetComponent<ShopProductUIHandler>();
                        category.Handlers.Add(product);

                        product.onClick += OnClickProduct;
                    }
                }
            }

            foreach (var handler in category.Handlers)
            {
                handler.gameObject.SetActive(true);
                handler.Refresh();
            }

            foreach (var handler in category.Handlers)
            {
                if (!products.Contains(handler))
                {
                    products.Add(handler);
                }
            }

            foreach (var element in category.SpecialObjects)
            {
                var handlerType = element.handlerType;
                
                // An object is hidden only when its handlerType names a unique item that belongs
                // to another character. An empty type, a non-unique item or the current
                // character's unique item stays visible.
                bool isActive = string.IsNullOrEmpty(handlerType) ||
                                UniqueItemsManager.IsUniqueItemForCurrentCharacter(handlerType) ||
                                !UniqueItemsManager.IsUniqueItem(handlerType);
                
                element.prefab.SetActive(isActive);
            }

            if (Rank != null)
            {
                Rank.gameObject.SetActive(category.ShowRank);
            }

            if (category.ButtonSelector != null)
                category.ButtonSelector.Active = true;

            RepositeHandlersByAvaileability(category);

            // Sorting by local x keeps list order equal to on-screen order, which the index
            // mapping in Update depends on.
            products.Sort((x, y) => x.transform.localPosition.x.CompareTo(y.transform.localPosition.x));
        }

        /// <summary>
        /// Places handlers with a new-item mark first. When exactly one handler is new and there
        /// are others, the first two are swapped. Example: A, B(new), C becomes B, A, C and then A,
        /// B, C, so the new item ends up second.
        /// </summary>
        public void RepositeHandlersByAvaileability(ShopCategory category)
        {
            List<ShopProductUIHandler> sortedHandlers = new List<ShopProductUIHandler>();

            List<ShopProductUIHandler> newHandlers = category.Handlers.Where(e => PanelsNotificationsHandler.HasNewItem(e.productId)).ToList();
            bool oneNewHandlerToShow = newHandlers.Count == 1;

            sortedHandlers.AddRange(newHandlers);
            sortedHandlers.AddRange(category.Handlers.Where(e => !PanelsNotificationsHandler.HasNewItem(e.productId)).ToList());

            if(sortedHandlers.Count > 1 && oneNewHandlerToShow)
            {
                var temp = sortedHandlers[0];
                sortedHandlers[0] = sortedHandlers[1];
                sortedHandlers[1] = temp;
            }

            category.Handlers = sortedHandlers;

            for(int i = 0; i < category.Handlers.Count; i++)
            {
                // Each handler's new-item mark is cleared once its category is shown, so new-first
                // ordering applies only on the first display after an item is marked.
                PanelsNotificationsHandler.RemoveItem(category.Handlers[i].productId);
            }

            grid.SortChilds();
        }

        /// <summary>
        /// Filters catalog items by tag, platform and a known handler prefab, then instantiates
        /// them. An exception for one item is logged and skipped, so the remaining items are still
        /// shown.
        /// </summary>
        private void ShowProductsForCatalog(ShopCategory category, string tag, List<CatalogItem> catalogItems)

        {
            foreach (CatalogItem catalogItem in catalogItems)
            {
                try
                {
                    if (catalogItem.Tags == null || !catalogItem.Tags.Contains(tag))
                        continue;

                    if (!ShopProductUIHandler.IsValideItemByPlatform(catalogItem))
                        continue;

                    GameObject catalogPrefab = GetPrefabForCatalogItem(catalogItem);

                    if (catalogPrefab == null)
                        continue;

                    // The handler is added to the grid before IsAvailable is checked. A rejected
                    // one is hidden and destroyed and is not added to the category.
                    GameObject uiHanlder = UIHelper.AddChild(grid, catalogPrefab);

                    ShopProductUIHandler product = uiHanlder.GetComponent<ShopProductUIHandler>();

                    if (!product.IsAvailable(catalogItem))
                    {
                        uiHanlder.SetActive(false);
                        Destroy(uiHanlder);
                        continue;
                    }

                    // Ids are copied from the catalog item only after availability passes. The
                    // purchase methods later look the item up again by these ids.
                    product.productId = catalogItem.ItemId;
                    product.catalogId = catalogItem.CatalogVersion;

                    category.Handlers.Add(product);

                    product.onClick += OnClickProduct;
                }
                catch(System.Exception ex)
                {
                    Debug.LogError("SHOP DISPLAY ERROR: " + catalogItem + " || " + ex);
                }
            }
        }

        /// <summary>
        /// Handlers stay in category.Handlers after hiding, so showing the category again reuses
        /// them instead of creating new ones.
        /// </summary>
        private void BasicProductsHide(ShopCategory category)
        {
            foreach (ShopProductUIHandler handler in category.Handlers)
            {
                handler.gameObject.SetActive(false);
            }

            foreach (var element in category.SpecialObjects)
            {
                element.prefab.SetActive(false);
            }

            foreach (ShopProductUIHandler handler in category.Handlers)
            {

                if (products.Contains(handler))
                {
                    products.Remove(handler);
                }
            }

            if (category.ButtonSelector != null)
            {
                category.ButtonSelector.Active = false;
            }
        }
        
        /// <summary>
        /// Key in a catalog item's CustomData JSON whose value selects the display prefab through
        /// tagedPrefabs.
        /// </summary>
        protected const string CUSTOM_DATA_CODE_HANDLER_TYPE = "ShopHandler";

        /// <summary>
        /// Set only by OnMenuClick.
        /// </summary>
        protected GameObject _currentMenuBtn;
        /// <summary>
        /// Parses CustomData as a JSON object. Null or empty data is logged and yields null. The
        /// value under the ShopHandler key, converted to a string, must equal a tagedPrefabs
        /// handlerType; otherwise null is returned and the caller skips the item.
        /// </summary>
        protected GameObject GetPrefabForCatalogItem(CatalogItem cItem)
        {
            if(cItem == null)
                return null;

            var customData = JsonWrapper.DeserializeObject<JsonObject>(cItem.CustomData);
            
            if(customData == null || customData.Count <= 0)
            {           
                Debug.Log("miss data: " + cItem.ItemId);
                
                return null;
            }

            string handlerType = System.Convert.ToString(customData[CUSTOM_DATA_CODE_HANDLER_TYPE]);

            for(int i = 0; i < tagedPrefabs.Count; i++)
            {
                if(tagedPrefabs[i].handlerType == handlerType)
                    return tagedPrefabs[i].prefab;
            }

            return null;
        }
    }
}
