/*
 * Fills a scroll view with one MinerUIHandler card per miner in a fixed PlayFab catalog while the
 * player has no active miner; otherwise it shows only the no-miners text. Show and Refresh both
 * rebuild the list from scratch, and Hide just hides it. Each card's prices are refreshed when the
 * purchase module reports initialization.
 */
using System.Collections.Generic;
using Network.Purchases;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UI.UGUI.Offers;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Common;

namespace UI.UGUI
{
    public class MinersPanel : MonoBehaviour
    {
        [SerializeField] private GameObject minerPrefab;
        [SerializeField] private GameObject minersContainer;
        [SerializeField] private GameObject minersScrollView;
        [SerializeField] private Text noMinersText;

        public void Show()
        {
            minersScrollView.SetActive(true);
            ShowAllAvailableMiners();
        }

        public void Hide()
        {
            minersScrollView.SetActive(false);
            noMinersText.enabled = false;
        }

        public void Refresh()
        {
            ShowAllAvailableMiners();
        }

        private void ShowAllAvailableMiners()
        {
            // Existing cards are destroyed first, so a rebuild never duplicates entries.
            this.minersContainer.DestroyAllChilds();
            // An owned active miner replaces the whole sale list with the no-miners text.
            if (PlayFabMinerCtrl.ActiveMinerExist())
            {
                this.noMinersText.enabled = true;
                return;
            }
            this.noMinersText.enabled = false;
            List<CatalogItem> miners = PlayFabCatalogsCtrl.GetCatalog("5");

            foreach (CatalogItem catalogItem in miners)
            {
                // Only items whose ItemClass is exactly Miner become cards.
                if (catalogItem.ItemClass != "Miner") continue;
                
                MinerUIInfo minerInfo = this.GetMinerInfo(catalogItem);
                GameObject adObject = minersContainer.AddChild(minerPrefab);
                MinerUIHandler offerUiHandler = adObject.GetComponent<MinerUIHandler>();
                offerUiHandler.ConfigureMinerUI(minerInfo);
            }
        }

        #region Unity lifecycle

        protected void Awake()
        {
            PurchaseModule.OnInitializeCallback += this.PurchaserOnInitializeCallback;
        }

        protected void OnDestroy()
        {
            PurchaseModule.OnInitializeCallback -= this.PurchaserOnInitializeCallback;
        }

        #endregion

        /// <summary>
        /// Walks the current cards and refreshes their prices, skipping children without a
        /// MinerUIHandler.
        /// </summary>
        private void PurchaserOnInitializeCallback()
        {
            foreach (Transform minersContainerTransform in this.minersContainer.transform)
            {
                if (minersContainerTransform == null)
                {
                    continue;
                }

                MinerUIHandler minerUIHandler = minersContainerTransform.GetComponent<MinerUIHandler>();
                if (minerUIHandler == null)
                {
                    continue;
                }

                minerUIHandler.RefreshMinerPrice();
            }
        }

        /// <summary>
        /// Returns null when the item or its CustomData is missing, since MinerUIInfo deserializes
        /// its settings from CustomData.
        /// </summary>
        private MinerUIInfo GetMinerInfo(CatalogItem catalogItem)
        {
            if (catalogItem?.CustomData == null)
            {
                return null;
            }

            MinerUIInfo minerInfo = new MinerUIInfo(catalogItem, MinerViewMode.ViewForSale);

            return minerInfo;
        }
    }
}
