/*
 * A details window for buying a chip chest in the shop and opening it right away. A buy disables
 * the controls and asks ShopPanel to make the purchase. A failed buy closes the window. The window
 * listens for inventory updates from Awake to OnDestroy. On each update it refreshes the shop
 * chip, then opens the first chest in the inventory whose catalog tags include "autoOpen", in
 * OpenChestPanel. This happens only while the window is active and OpenChestPanel isn't already
 * showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Metrica;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class MatchPanelChestChipsDetailsWindow : MonoBehaviour
    {
        [SerializeField]
        protected Text price;
        [SerializeField]
        protected GameObject buyButton;
        [SerializeField]
        protected Button fadeButton;
        [SerializeField]
        protected GameObject waitAnimation;
        [SerializeField]
        protected ShopProductUIHandler shopChip;

        public void Show(bool value)
        {
            gameObject.SetActive(value);
        }

        public void OnBuyChestChip()
        {
            SetInProgress(true);
            ShopPanel shop = WindowManager.GetWindow<ShopPanel>();
            shop.OnBuyChipChest(shopChip, BuyChipChestCallback);
        }

        void BuyChipChestCallback(bool value)
        {
            // Controls are re-enabled whatever the result. On success the window stays open so the
            // next inventory update can open the chest.
            SetInProgress(false);
            if (!value)
            {
                Show(false);
            }
        }

        protected void Awake()
        {
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
            SetInProgress(false);
        }

        protected void OnDestroy()
        {
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;
        }

        protected void Start()
        {
            // The price label is set once at start and not refreshed later.
            price.text = shopChip.ProductPrice.ToString();
        }

        private void OnUpdateInventory()
        {
            shopChip.Refresh();
            CheckNewChests();
        }

        private void CheckNewChests()
        {
            var openPanel = WindowManager.GetWindow<OpenChestPanel>();
            // If another chest is already being shown, or this window is closed, nothing opens and
            // the wait state ends.
            if (openPanel.gameObject.activeSelf || !gameObject.activeSelf)
            {
                SetInProgress(false);
                return;
            }
            
            foreach (var item in PlayFabInventoryCtrl.InventorySnapshot)
            {
                if (item.ItemClass != "chest")
                    continue;

                var catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(item.ItemId);
                // Items whose catalog entry is missing or has no tags are skipped.
                bool attemptToOpening = (catalogItem?.Tags != null) && catalogItem.Tags.Contains("autoOpen");
                
                if (!attemptToOpening)
                    continue;
                
                openPanel.gameObject.SetActive(true);
                openPanel.ShowChest(item.ItemId, item.ItemId);
                PlayFabChestsCtrl.UnlockChestContainer(item.ItemInstanceId, item.CatalogVersion, Metrica.CurrencyCategory.SHOP, OpenChestCallBack);
                // Only one chest is opened per inventory update.
                return;
            }
        }

        /// <summary>
        /// Hides the window and hands the result to the shared OpenChestPanel handling in the SHOP
        /// currency category passed to UnlockChestContainer.
        /// </summary>
        protected void OpenChestCallBack(bool result, List<ItemInstance> items, Metrica.CurrencyCategory commonCategory, ChestContainerInfo container)
        {
            SetInProgress(false);
            Show(false);
            OpenChestPanel.BaseOpenChestCallBack(result, items, container, commonCategory);
        }

        /// <summary>
        /// While progress is true, the wait animation is shown, and the buy button is hidden and
        /// the fade button disabled, so the buy can't be started twice.
        /// </summary>
        private void SetInProgress(bool progress)
        {
            waitAnimation.SetActive(progress);
            buyButton.SetActive(!progress);
            fadeButton.interactable = !progress;
        }
    }
}
