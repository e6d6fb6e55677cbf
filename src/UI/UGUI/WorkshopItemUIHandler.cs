/*
 * Drives the view of one workshop slot. ConfigureWorkshopItemUI stores the slot's
 * WorkshopItemUIInfo, builds its item graphic, then sets panels, texts and buttons to match the
 * slot state. RefreshInProductionHandlerInfo works out the remaining production time and the
 * instant-finish price, and keeps that price in realPrice for the instant-produce button. The
 * click handlers check free slots and currency, raise WorkshopPanel.OnPlayFabRequest before a
 * workshop server call and pass OnPlayFabResponse to that call as its callback. Locked content is
 * grayed out on a per-slot copy of the graphic's material.
 */
using System;
using Core.ClientMigration.Math;
using Core.Helpers;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UI.UGUI.Workshop;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class WorkshopItemUIHandler : MonoBehaviour
    {
        [SerializeField]
        private GameObject factoryItemsHolder;

        [SerializeField]
        private GameObject charcaterIconsHolder;

        [SerializeField]
        private GameObject contentAmountPanel;

        [SerializeField]
        private GameObject timerPanel;

        [SerializeField]
        private GameObject lockedSlotPart;

        [SerializeField]
        private GameObject lockedContentPart;

        [SerializeField]
        private Image chipIcon;

        [SerializeField]
        private Text emptySlotText;

        [SerializeField]
        private Text lockedSlotByLevelText;

        [SerializeField]
        private Text contentAmountText;

        [SerializeField]
        private Text timerText;

        [SerializeField]
        private Text lockedContentText;

        [SerializeField]
        private WorkShopButtonsInfo[] buttonsInfo;

        [SerializeField]
        private GameObject progressionObject;

        /// <summary>
        /// Set by ConfigureWorkshopItemUI; State, Id and every click handler read it, so that call
        /// must run first.
        /// </summary>
        private WorkshopItemUIInfo workshopItemInfo;

        private Image graphicSprite;

        /// <summary>
        /// True once graphicSprite's material has been replaced with a private copy. CreateGraphic
        /// resets it when it yields a different Image, so the new Image also gets its own copy.
        /// </summary>
        private bool materialIsCloned;

        /// <summary>
        /// Price the instant-produce button charges. Only RefreshInProductionHandlerInfo writes it,
        /// and it keeps that value until the next call.
        /// </summary>
        private int realPrice;

        public WorkshopHandlerState State
        {
            get { return workshopItemInfo.HandlerState; }
        }

        public string Id
        {
            get { return workshopItemInfo.ItemId; }
        }

        public void ConfigureWorkshopItemUI(WorkshopItemUIInfo workshopItemUIInfo)
        {
            workshopItemInfo = workshopItemUIInfo;
            CreateGraphic(workshopItemUIInfo);
            ConfigureHandler(workshopItemUIInfo);
        }

        /// <summary>
        /// Returns true only when server time has reached the ready time; every other path sets
        /// realPrice and returns false. Example for a 600-second item: with 300 seconds left,
        /// realPrice is CalculateCost(300) and the timer shows the remaining time. With 900 seconds
        /// left, 900 exceeds 600, so realPrice becomes InstantPrice and neither the timer nor the
        /// button price changes.
        /// </summary>
        public bool RefreshInProductionHandlerInfo(WorkshopInProductionItemInfo inProductionItemInfo)
        {
            if (!inProductionItemInfo.InProductionItemInfo.ReadyTime.HasValue)
            {
                realPrice = inProductionItemInfo.ItemUIInfo.ItemInfo.InstantPrice;
                return false;
            }

            // ReadyTime is a millisecond count; it is converted here so it can be compared with
            // PlayFabCtrl.ServerTime.
            DateTime endProductionTime =
                inProductionItemInfo.InProductionItemInfo.ReadyTime.Value.ToDateTimeFromJavaMilliseconds();


            bool endOfProduction = PlayFabCtrl.ServerTime >= endProductionTime;

            if (endOfProduction) return true;

            // A remaining time longer than the item's full production time is not displayed; it is
            // priced at the catalog instant price that the queued slot shows.
            TimeSpan produceTime = new TimeSpan(0, 0, inProductionItemInfo.ItemUIInfo.ItemInfo.TimeSeconds);

            // Always positive here, because the finished case has already returned.
            TimeSpan timeToEnd = endProductionTime - PlayFabCtrl.ServerTime;

            if (timeToEnd > produceTime)
            {
                realPrice = inProductionItemInfo.ItemUIInfo.ItemInfo.InstantPrice;
                return false;
            }

            // The cast drops fractional seconds, so 299.8 seconds is priced as 299.
            realPrice = SkipsEntitiesMathHelper.CalculateCost((int) timeToEnd.TotalSeconds);

            timerText.text = timeToEnd.TimeSpanForGay();
            // The price shown uses the item's Currency, while the instant-produce click checks
            // realPrice against InstantCurrency.
            buttonsInfo.SetPriceForState(WorkshopHandlerState.InProduction,
                inProductionItemInfo.ItemUIInfo.ItemInfo.Currency, realPrice);

            return false;
        }

        /// <summary>
        /// With no free slot, the premium popup opens only for users without premium; users with
        /// premium get no response. If the user lacks currency, the panel shows the missing amount
        /// and gets a retry that queues the item with transferToHardCurrency set.
        /// </summary>
        public void OnAddButtonClick()
        {
            if (!PlayFabWorkshopCtrl.HasFreeSlots())
            {
                if (!PlayFabPremiumCtrl.UserHasPremium())
                {
                    WindowManager.GetWindow<PremiumPopupWindow>().ShowWindow();
                }
                return;
            }

            if (!PlayFabUserInfoCtrl.ValidateCurrency(workshopItemInfo.ItemInfo.Currency, workshopItemInfo.ItemInfo.Price))
            {
                int mistmatch =
                    PlayFabUserInfoCtrl.GetCurrencyMistmatch(workshopItemInfo.ItemInfo.Currency, workshopItemInfo.ItemInfo.Price);
                
                WorkshopPanel.ShowNoMoneyWarning(mistmatch, workshopItemInfo.ItemInfo.Currency, () => TryAddItemToQueue(true));
                return;
            }

            TryAddItemToQueue(false);
        }

        private void TryAddItemToQueue(bool transferToHardCurrency)
        {
            // Infos built without a catalog item return null for both values, so nothing happens
            // for them. The label string sent depends only on IsChipItem.
            if (!string.IsNullOrEmpty(workshopItemInfo.CatalogName) && !string.IsNullOrEmpty(workshopItemInfo.ItemId))
            {
                // The request event fires before the call, and OnPlayFabResponse goes to the call
                // as its callback.
                OnPlayFabRequest();

                WorkshopPanel.AddItemInQueue?.Invoke();

                PlayFabWorkshopCtrl.AddItemToWorkShop(workshopItemInfo.ItemId, workshopItemInfo.CatalogName,
                    workshopItemInfo.SlotIndex, workshopItemInfo.IsChipItem ? "чип" : "ресурс",
                    workshopItemInfo.ItemInfo.Currency, workshopItemInfo.ItemInfo.Price, OnPlayFabResponse, transferToHardCurrency);
            }
        }

        public void OnInstantProdecuButtonClick()
        {
            
            // The workshop tutorial is marked finished on every click, before any check can
            // return.
            DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.WorkShopTutorial);
            
            // A slot already in production is handed to the speed-up window by slot index instead
            // of being charged here.
            if (State.InProduction())
            {
                WorkshopSpeedUpProductionWindow.OnInstantProduce?.Invoke(workshopItemInfo.SlotIndex);
                return;
            }
            
            // The check uses the last value stored in realPrice, not the catalog's InstantPrice.
            if (!PlayFabUserInfoCtrl.ValidateCurrency(workshopItemInfo.ItemInfo.InstantCurrency, realPrice))
            {
                int mistmatch =
                    PlayFabUserInfoCtrl.GetCurrencyMistmatch(workshopItemInfo.ItemInfo.InstantCurrency, realPrice);
                
                WorkshopPanel.ShowNoMoneyWarning(mistmatch, workshopItemInfo.ItemInfo.InstantCurrency, null);
                return;
            }
            
            OnPlayFabRequest();
            PlayFabWorkshopCtrl.InstantProduceItem(workshopItemInfo.SlotIndex, realPrice, OnPlayFabResponse);
        }

        public void OnGetButtonClick()
        {
            OnPlayFabRequest();
            // Sends no item or slot; it only refreshes workshop info from the server.
            PlayFabWorkshopCtrl.RefreshWorkshopInfo(OnPlayFabResponse);
        }

        private void CreateGraphic(WorkshopItemUIInfo workshopItemUiInfo)
        {
            // Graphics are built only for states that NeedGraphic. CreateGraphic returns a null
            // Image when the info has no catalog item. Comparing with the previous Image detects a
            // replaced graphic whose material has not been copied yet.
            if (workshopItemUiInfo.HandlerState.NeedGraphic())
            {
                Image previousSprite = graphicSprite;
                workshopItemUiInfo.CreateGraphic(factoryItemsHolder, charcaterIconsHolder, out graphicSprite);
                if (graphicSprite != previousSprite)
                {
                    materialIsCloned = false;
                }
                contentAmountText.text = workshopItemUiInfo.Amount.ToString();
            }
        }

        private void ConfigureHandler(WorkshopItemUIInfo itemUiInfo)
        {
            // Everything is reset first, so a reused handler can change state without leaving the
            // old state's panels visible.
            DisableAllParts();
            EnableNeededParts(itemUiInfo);

            switch (itemUiInfo.HandlerState)
            {
                case WorkshopHandlerState.Empty:
                    // Slots are shown one-based: index 0 reads 1.
                    emptySlotText.text = (itemUiInfo.SlotIndex + 1).ToString();
                    break;
                case WorkshopHandlerState.SlotLocked:
                    lockedSlotByLevelText.text = itemUiInfo.GetLockedSlotText();
                    break;
                case WorkshopHandlerState.ContentLocked:
                    // Relies on graphicSprite, which ConfigureWorkshopItemUI builds before this
                    // runs.
                    SetGrayScaleIcon();
                    lockedContentText.text = itemUiInfo.GetLockedContentText();
                        break;
                case WorkshopHandlerState.ReadyForProduction:
                    // Shows the full production time, not a countdown.
                    timerText.text = new TimeSpan(0, 0, itemUiInfo.ItemInfo.TimeSeconds).TimeSpanForGay();
                    
                    if (buttonsInfo == null)
                    {
                        // Returning skips only the price, since nothing follows the switch.
                        return;
                    }
                    
                    buttonsInfo.SetPriceForState(itemUiInfo.HandlerState, itemUiInfo.ItemInfo.Currency, itemUiInfo.ItemInfo.Price);
                    break;
                case WorkshopHandlerState.InProductionReady:
                    timerText.text = new TimeSpan(0, 0, itemUiInfo.ItemInfo.TimeSeconds).TimeSpanForGay();
                   
                    if (buttonsInfo == null)
                    {
                        return;
                    }
                    
                    // This state shows the instant option's price, unlike ReadyForProduction,
                    // which shows the normal Price in Currency.
                    buttonsInfo.SetPriceForState(itemUiInfo.HandlerState, itemUiInfo.ItemInfo.InstantCurrency, itemUiInfo.ItemInfo.InstantPrice);
                    break;
            }  
        }

        private void EnableNeededParts(WorkshopItemUIInfo itemUiInfo)
        {
            // Most parts depend only on the state; the amount panel and chip icon also need a chip
            // item.
            factoryItemsHolder.SetActive(itemUiInfo.HandlerState.NeedGraphic());
            charcaterIconsHolder.SetActive(itemUiInfo.HandlerState.NeedGraphic());

            contentAmountPanel.SetActive(itemUiInfo.HandlerState.IsContentUnlocked() && itemUiInfo.IsChipItem);
            timerPanel.SetActive(itemUiInfo.HandlerState.NeedTimerAndPrice());
            lockedContentPart.SetActive(itemUiInfo.HandlerState.IsContentLocked());
            lockedSlotPart.SetActive(itemUiInfo.HandlerState == WorkshopHandlerState.SlotLocked);

            emptySlotText.enabled = itemUiInfo.HandlerState == WorkshopHandlerState.Empty;
            chipIcon.enabled = itemUiInfo.HandlerState.IsContentUnlocked() && itemUiInfo.IsChipItem;
            
            if (buttonsInfo == null)
            {
                return;
            }
            
            buttonsInfo.EnableButtonForState(itemUiInfo.HandlerState);
        }

        private void DisableAllParts()
        {
            factoryItemsHolder.SetActive(false);
            charcaterIconsHolder.SetActive(false);

            contentAmountPanel.SetActive(false);
            timerPanel.SetActive(false);
            lockedSlotPart.SetActive(false);
            lockedContentPart.SetActive(false);
            progressionObject.SetActive(false);

            emptySlotText.enabled = false;
            chipIcon.enabled = false;
            
            if (buttonsInfo == null)
            {
                return;
            }
            
            buttonsInfo.DisableAllButtons();
        }

        private void OnPlayFabRequest()
        {
            WorkshopPanel.OnPlayFabRequest?.Invoke();
        }

        private void OnPlayFabResponse()
        {
            WorkshopPanel.OnPlayFabResponse?.Invoke();
        }

        private void SetGrayScaleIcon()
        {
            PrepareGrayScaleMaterials();
            
            if (graphicSprite != null)
            {
                // _IsGrayscale is a float property on the material's shader; setting it to 1 turns
                // grayscale on.
                graphicSprite.material.SetFloat("_IsGrayscale", 1.0f);
            }
        }

        private void PrepareGrayScaleMaterials()
        {
            // The copy is made at most once per graphic; later calls reuse it.
            if (materialIsCloned)
            {
                return;
            }
            
            if (graphicSprite != null)
            {
                // A UI Image's material is shared with other graphics that use it, so it is copied
                // first. Setting the flag on the shared material would gray out those graphics
                // too.
                Material sharedMaterialInstance = Instantiate(graphicSprite.material);
                graphicSprite.material = sharedMaterialInstance;
                
                materialIsCloned = true;
            }
        }
    }
}
