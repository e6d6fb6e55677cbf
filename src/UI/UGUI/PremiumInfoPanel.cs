/*
 * Builds the list of premium offers from catalog "5", fills a static list of premium descriptions,
 * and forwards buy clicks to the purchase manager. Awake subscribes to purchaser initialization
 * and logout and builds the descriptions once. Each ShowPremiumPanel call adds rows only for
 * matching catalog items that have no row in premiumHandlers yet. premiumHandlers is the shared
 * state: logout empties it and destroys the rows, so the next show rebuilds them, and purchaser
 * initialization makes every tracked row re-read its price.
 */
namespace UI.UGUI
{
    using System.Collections.Generic;
    using System.Linq;
    using Network.Purchases;
    using Network.Purchases.PurchaseManagers;
    using SolleTia.BackEnd;
    using PlayFab.ClientModels;
    using UI.UGUI.Configs;
    using UnityEngine;

    /// <summary>
    ///     Профасадный класс для просмотра и покупки Премиума
    /// </summary>
    public class PremiumInfoPanel : MonoBehaviour
    {
        [SerializeField] private PremiumDescriptionsInfo descriptionsInfo;
        [SerializeField] private GameObject              premiumPrefab;
        [SerializeField] private GameObject              premiumsContainer;
        [SerializeField] private GameObject              descriptionPrefab;
        [SerializeField] private GameObject              descriptionsContainer;

        /// <summary>
        /// Rows created so far, keyed by their catalog ItemId. Used to skip items that already have
        /// a row and to refresh prices when the purchaser initializes.
        /// </summary>
        private List<PremiumUIHandler> premiumHandlers = new List<PremiumUIHandler>();

        protected void Awake()
        {
            // Both subscriptions are removed again in OnDestroy.
            PurchaseModule.OnInitializeCallback += OnInitializePurchaser;
            PlayFabLoginCtrl.onLogOut           += OnLogOut;
            OnInitializePurchaser();
            CreateDescriptions();
        }

        protected void OnDestroy()
        {
            PurchaseModule.OnInitializeCallback -= OnInitializePurchaser;
            PlayFabLoginCtrl.onLogOut           -= OnLogOut;
        }

        public void ShowPremiumPanel()
        {
            gameObject.SetActive(true);
            ShowAllPremiumObjects();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// An item gets a row only if its ItemClass is "premium" and its tags contain both
        /// "shop-prem" and "android". Items with null Tags are skipped before Contains is called on
        /// them.
        /// </summary>
        private void ShowAllPremiumObjects()
        {
            List<CatalogItem> catalog = PlayFabCatalogsCtrl.GetCatalog("5");

            foreach (CatalogItem catalogItem in catalog)
            {
                if (catalogItem.ItemClass != "premium")
                {
                    continue;
                }
                if (catalogItem.Tags == null)
                {
                    continue;
                }
                if (!catalogItem.Tags.Contains("shop-prem"))
                {
                    continue;
                }
                if (!catalogItem.Tags.Contains("android"))
                {
                    continue;
                }
                PremiumUIHandler premiumHandler = premiumHandlers.FirstOrDefault(handler => handler.Id == catalogItem.ItemId);
                // Uses Unity's object truth test, so a tracked handler whose object was destroyed
                // counts as missing, and a new row is built for that item.
                if (premiumHandler)
                {
                    continue;
                }
                // If the prefab has no PremiumUIHandler, the instance still stays in the container
                // but is neither tracked nor initialized, so a later show will add another
                // instance for the same item.
                GameObject            premiumElement = UIHelper.AddChild(premiumsContainer, premiumPrefab);
                PremiumUIHandler premiumUiHandler = premiumElement.GetComponent<PremiumUIHandler>();
                if (premiumUiHandler != null)
                {
                    premiumUiHandler.Initialize(catalogItem, OnClickBuyPremium);
                    premiumHandlers.Add(premiumUiHandler);
                }
            }
            // Children are reordered after each pass. Each row's GameObject name may have been set
            // from SortName in PremiumUIHandler.Initialize.
            premiumsContainer.SortChilds();
        }

        /// <summary>
        /// Destroys existing children first, so calling this again never duplicates entries.
        /// Creates one element per key. An element whose prefab lacks PremiumDescriptionElement is
        /// left in place without text.
        /// </summary>
        private void CreateDescriptions()
        {
            descriptionsContainer.DestroyAllChilds();
            foreach (string key in descriptionsInfo.DescriptionKeys)
            {
                GameObject descriptionElement = UIHelper.AddChild(descriptionsContainer, descriptionPrefab);
                if (descriptionElement == null)
                {
                    continue;
                }
                PremiumDescriptionElement premiumDescriptionElement = descriptionElement.GetComponent<PremiumDescriptionElement>();
                if (premiumDescriptionElement == null)
                {
                    continue;
                }
                premiumDescriptionElement.SetDescription(key);
            }
        }

        /// <summary>
        /// Clicks are ignored while the purchaser is not ready or when the id is empty. Otherwise a
        /// Shop purchase ticket is created for that item id.
        /// </summary>
        private void OnClickBuyPremium(string premiumId)
        {
            if (!PurchaseModule.IsPurchaserReady)
            {
                return;
            }
            if (string.IsNullOrEmpty(premiumId))
            {
                return;
            }
            SmartPurchasableItemManager.CreateBuyTicket(premiumId, PurchaseTicket.TicketType.Shop);
        }

        /// <summary>
        /// The null test also skips handlers whose objects were destroyed, because Unity's ==
        /// treats destroyed objects as null.
        /// </summary>
        private void OnInitializePurchaser()
        {
            foreach (PremiumUIHandler handler in premiumHandlers)
            {
                if (handler == null)
                {
                    continue;
                }
                handler.RefreshPrice();
            }
        }

        /// <summary>
        /// Drops every row on logout, so the next ShowPremiumPanel rebuilds the list from the
        /// catalog.
        /// </summary>
        private void OnLogOut()
        {
            premiumHandlers.Clear();
            premiumsContainer.DestroyAllChilds();
        }
    }
}
