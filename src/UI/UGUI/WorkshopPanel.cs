/*
 * Drives the workshop screen. It lists producible items from the "chests" catalog, split into a
 * chips panel and a resources panel. It builds the production queue from
 * PlayFabWorkshopCtrl.PlayerData.Progress, one slot per index up to SlotsMaxCount. Every
 * LateUpdate it advances the timers of queued items. Awake subscribes to static controller events
 * and builds both lists; OnDestroy unsubscribes and clears the static lists, which the static slot
 * and ready-time lookups read. The static OnPlayFabRequest and OnPlayFabResponse actions show and
 * hide a loading overlay around PlayFab calls. The recommendation-panel methods only open the main
 * panel on a chosen tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.PlayFab.Structures;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI.Recommendations;
using UnityEngine;
using UnityEngine.UI;
using UI.UGUI.Workshop;

namespace UI.UGUI
{
    using Tutorial.DynamicTutorial;

    public class WorkshopPanel : MonoBehaviour, IRecommendationPanel<WorkshopReadyItemsRecommendationDetails>,
        IRecommendationPanel<WorkshopProduceRecommendationDetails>
    {
        #region SerializeFields

        [SerializeField]
        private GameObject workshopContent;
        [SerializeField]
        private GameObject workshopItemPrefab;
        [SerializeField]
        private GameObject currencyVisualPrefab;
        [SerializeField]
        private GameObject workShopQueue;
        [SerializeField]
        private GameObject chipsPanel;
        [SerializeField]
        private GameObject resourcesPanel;
        [SerializeField]
        private GameObject chipsScrollView;
        [SerializeField]
        private GameObject resourcesScrollView;
        [SerializeField]
        private GameObject errorPanel;
        [SerializeField]
        private GameObject chipsButton;
        [SerializeField]
        private GameObject resourcesButton;
        [SerializeField]
        private GameObject premiumWarningPanel;
        [SerializeField]
        private GameObject loadingPanel;
        [SerializeField]
        private Animator buttonsAnimator;

        #endregion

        #region PrivateFields

        /// <summary>
        /// Taken from loadingPanel in Awake and needed by ShowLoadingPanel to play its show
        /// animation.
        /// </summary>
        private Animator loadingAnimator;
        /// <summary>
        /// Holds only queue entries in production or ready, in slot order as RefreshWorkshopQueue
        /// adds them; StartTimerForNextItemInProduction depends on that order.
        /// </summary>
        private static List<WorkshopInProductionItemInfo> itemsInProduction = new List<WorkshopInProductionItemInfo>();
        /// <summary>
        /// Scratch list for one UpdateInProductionItems pass; it is emptied at the end of every
        /// pass that fills it.
        /// </summary>
        private static List<WorkshopInProductionItemInfo> producedItems = new List<WorkshopInProductionItemInfo>();

        #endregion

        #region PublicFields

        public static Action OnPlayFabRequest;
        public static Action OnPlayFabResponse;
        /// <summary>
        /// One-shot flag: the next inventory update is skipped and the flag is reset, so only one
        /// update is ignored per set.
        /// </summary>
        public static bool IgnoreInventoryUpdate = false;
        public static Action AddItemInQueue;

        #endregion

        #region PrivateFields

        /// <summary>
        /// Null until a tab has been chosen; OnEnable reapplies it so the panel reopens on the same
        /// tab.
        /// </summary>
        private WorkshopShowOption? lastShowedOption;

        #endregion

        /// <summary>
        /// Returns null for an empty slot or a slot whose item is neither in production nor ready,
        /// because only those items are in the list.
        /// </summary>
        public static WorkshopInProductionItemInfo GetInProductionItemInfoFromSlot(int slotIndex)
        {
            return itemsInProduction.FirstOrDefault(item => item.ItemUIInfo.SlotIndex == slotIndex);
        }

        /// <summary>
        /// Items without a ReadyTime are skipped, and the strict comparison keeps the earlier entry
        /// on ties. With ready times 5000, none and 3000 the third item is returned; with none set
        /// the result is null.
        /// </summary>
        public static WorkshopInProductionItemInfo GetNearestProducedItemInfo()
        {
            long min = long.MaxValue;
            WorkshopInProductionItemInfo result = null;
            foreach (var inProductionItem in itemsInProduction)
            {
                if (inProductionItem.InProductionItemInfo.ReadyTime.HasValue && inProductionItem.InProductionItemInfo.ReadyTime.Value < min)
                {
                    min = inProductionItem.InProductionItemInfo.ReadyTime.Value;
                    result = inProductionItem;
                }
            }
            return result;
        }

        /// <summary>
        /// Only "GD" maps to the details window, and only that window receives the click action;
        /// any other currency name opens the money window without it.
        /// </summary>
        public static void ShowNoMoneyWarning(int mistmatchedCurrencyCount, string currencyName,
            Action onClickButtonAction = null)
        {
            if (currencyName == "GD")
            {
                NotificationViewManager.ShowInsufficientFundsWindow(mistmatchedCurrencyCount, InsufficientFundsWindowType.Details, onClickButtonAction);
            }
            else
            {
                NotificationViewManager.ShowInsufficientFundsWindow(mistmatchedCurrencyCount, InsufficientFundsWindowType.Money);
            }
        }

        #region MonoBehavior

        /// <summary>
        /// Multicast delegates run in subscription order, so on a player-data update the queue is
        /// rebuilt before the source items. Initialize keeps only the first prefab it receives.
        /// </summary>
        private void Awake()
        {
            WorkshopRewardsCreator.Initialize(currencyVisualPrefab);
            PlayFabWorkshopCtrl.OnWorkshopError += ShowErrorPanel;
            PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated += RefreshWorkshopQueue;
            PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated += CreateSourceItems;
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
            PlayFabWorkshopCtrl.OnWorkshopDataChangedByPremium += OnPremiumChange;
            OnPlayFabRequest += ShowLoadingPanel;
            OnPlayFabResponse += HideLoadingPanel;
            AddItemInQueue += OnAddItemInQueue;

            loadingAnimator = loadingPanel.GetComponent<Animator>();
            lastShowedOption = null;

            // Builds both lists at once, so the panel has content before the first data update
            // arrives.
            RefreshCreatedItems();
        }

        private void OnDestroy()
        {
            PlayFabWorkshopCtrl.OnWorkshopError -= ShowErrorPanel;
            PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated -= RefreshWorkshopQueue;
            PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated -= CreateSourceItems;
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;
            PlayFabWorkshopCtrl.OnWorkshopDataChangedByPremium -= OnPremiumChange;
            OnPlayFabRequest -= ShowLoadingPanel;
            OnPlayFabResponse -= HideLoadingPanel;
            AddItemInQueue -= OnAddItemInQueue;

            // The lists are static, so clearing them stops the static lookups from returning
            // handlers that belonged to this destroyed panel.
            itemsInProduction.Clear();
            producedItems.Clear();
        }

        private void OnEnable()
        {
            // Awake runs before the first OnEnable and sets the option to null, so the tab is only
            // reapplied on later enables.
            if (lastShowedOption.HasValue)
            {
                OnClickButtonChoice(lastShowedOption.Value);
            }
        }

        private void LateUpdate()
        {
            // Timers advance once per frame, after every Update has run.
            UpdateInProductionItems();
        }

        #endregion

        private void OnAddItemInQueue()
        {
        }

        private void OnPremiumChange()
        {
            RefreshWorkshopQueue();
        }

        public void RefreshCreatedItems()
        {
            // Source items first, then the queue; the queue rebuild also refreshes the premium
            // warning and the tutorial step.
            CreateSourceItems();
            RefreshWorkshopQueue();
        }

        private void OnUpdateInventory()
        {
            if (IgnoreInventoryUpdate)
            {
                IgnoreInventoryUpdate = false;
                return;
            }

            CreateSourceItems();
        }

        /// <summary>
        /// Opens the panel in a fixed order: register it, activate the content, select the tab,
        /// rebuild the queue and collect ready items. The tutorial step is chosen after the
        /// rebuild: SpeedUpWorkshopItem when something is in production, SetWorkshopItem otherwise.
        /// Because the content was just activated, the result depends only on the queue.
        /// </summary>
        public void ShowMainPanel(WorkshopShowOption option)
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Workshop,true);
            workshopContent.SetActive(true);
            OnClickButtonChoice(option);
            MatchGamePanel.NotWorkshopObjectsEnabled = false;
            RefreshWorkshopQueue();
            TryToMakeAutoClick();
            if (workshopContent.activeSelf&&itemsInProduction.Count>0)
            {
                DynamicTutorialsController.Instance.StopAllTutorials();
                DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(
                    DynamicTutorialType.WorkShopTutorial, DynamicTutorialStepType.SpeedUpWorkshopItem);
            }
            else
            {
                DynamicTutorialsController.Instance.StopAllTutorials();
                DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(
                    DynamicTutorialType.WorkShopTutorial, DynamicTutorialStepType.SetWorkshopItem);
            }
        }

        /// <summary>
        /// Reverses the open state, tells the recommendation listener the panel closed, finishes
        /// the workshop tutorial and then raises whichever tutorial fits next.
        /// </summary>
        public void CloseMainPanel()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Workshop,false);
            workshopContent.SetActive(false);
            MatchGamePanel.NotWorkshopObjectsEnabled = true;
            OnRecommendationPanelClosed?.Invoke();
            
            DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.WorkShopTutorial);
            if (DynamicTutorialsController.Instance == null)
            {
                return;
            }
            DynamicTutorialsController.Instance.RaiseSuitableTutorial();
        }

        public void OnClickChips()
        {
            OnClickButtonChoice(WorkshopShowOption.Chips);
        }

        public void OnClickResources()
        {
            OnClickButtonChoice(WorkshopShowOption.Resources);
        }

        public void OnClickBuyPremium()
        {
            // The callback runs on the pushed shop panel and switches it to the premiums section.
            WindowManager.PushPanel(PanelType.ShopPanel, true, panel => panel.GetComponent<ShopPanel>().OnClickPremiums());
        }

        #region PublicEvents

        public event Action OnRecommendationPanelClosed;

        #endregion

        #region PrivateMethods

        /// <summary>
        /// The chosen scroll view is shown and the other hidden, each touched only if its state
        /// differs. The choice is stored for OnEnable, and the "Chips" animator bool moves the tab
        /// buttons.
        /// </summary>
        private void OnClickButtonChoice(WorkshopShowOption option)
        {
            var firstActiveObject = option.IsChipsOption() ? chipsScrollView : resourcesScrollView;
            var secondActiveObject = option.IsChipsOption() ? resourcesScrollView : chipsScrollView;

            if (!firstActiveObject.activeSelf)
            {
                firstActiveObject.SetActive(true);
            }
            if (secondActiveObject.activeSelf)
            {
                secondActiveObject.SetActive(false);
            }

            lastShowedOption = option;
            buttonsAnimator.SetBool("Chips", option.IsChipsOption());
        }

        private void ShowErrorPanel()
        {
            if (errorPanel != null)
            {
                errorPanel.SetActive(true);
            }
        }

        public void CloseErrorPanel()
        {
            if (errorPanel != null)
            {
                errorPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Finished items are first gathered into producedItems and removed afterwards, because
        /// removing from itemsInProduction inside its own foreach would throw
        /// InvalidOperationException.
        /// </summary>
        private void UpdateInProductionItems()
        {
            foreach (var item in itemsInProduction)
            {
                var refreshInProductionHandlerInfo = item.ItemHandler.RefreshInProductionHandlerInfo(item);
                if (refreshInProductionHandlerInfo)
                {
                    producedItems.Add(item);
                }
            }

            if (producedItems.Count > 0)
            {
                // Only the last finished item's index is used to start the next timer, and it is
                // looked up before any finished item has been removed.
                var lastProducedItem = producedItems.LastOrDefault();
                StartTimerForNextItemInProduction(lastProducedItem);

                // Each finished item switches its UI info to the produced state, redraws its
                // handler and leaves the production list.
                foreach (var producedItem in producedItems)
                {
                    producedItem.ItemUIInfo.SetProducedItemState();
                    producedItem.ItemHandler.ConfigureWorkshopItemUI(producedItem.ItemUIInfo);
                    itemsInProduction.Remove(producedItem);
                }

                producedItems.Clear();
            }
        }

        /// <summary>
        /// Starts the queue entry right after a finished item. Its ReadyTime, in milliseconds, is
        /// the finished item's ReadyTime plus its own duration: ready at 120000 with a next item of
        /// 60 seconds gives 180000. Returns early if the item is not found or is the last entry. A
        /// null ReadyTime on the finished item makes the sum null.
        /// </summary>
        private void StartTimerForNextItemInProduction(WorkshopInProductionItemInfo producedItem)
        {
            if (producedItem == null)
            {
                return;
            }

            // Called before the produced item leaves itemsInProduction, so its index is found and
            // the next item in the queue follows it.
            var producedItemIndex = itemsInProduction.IndexOf(producedItem);
            if (producedItemIndex == -1)
            {
                return;
            }

            var nextItemIndex = producedItemIndex + 1;
            if (itemsInProduction.Count <= nextItemIndex)
            {
                return;
            }

            var nextItem = itemsInProduction[nextItemIndex];
            nextItem.InProductionItemInfo.ReadyTime = producedItem.InProductionItemInfo.ReadyTime + (nextItem.ItemUIInfo.ItemInfo.TimeSeconds * 1000);
            nextItem.ItemUIInfo.SetInProductionItemState();
        }

        private void TryToMakeAutoClick()
        {
            // When items are ready, the overlay is shown and the workshop info refreshed.
            // OnPlayFabResponse is passed as the callback, so the overlay hides when the response
            // arrives.
            if (PlayFabWorkshopCtrl.HasReadyItems())
            {
                OnPlayFabRequest?.Invoke();
                PlayFabWorkshopCtrl.RefreshWorkshopInfo(OnPlayFabResponse);
            }
        }

        /// <summary>
        /// Rebuilds both source lists from scratch. Invalid catalog items are skipped, items of
        /// class "PersonalChip" go to the chips panel and all others to resources. Slot index 0 is
        /// used for every source item, and each panel is sorted once after it is filled.
        /// </summary>
        private void CreateSourceItems()
        {
            chipsPanel.DestroyAllChilds();
            resourcesPanel.DestroyAllChilds();

            var catalog = PlayFabCatalogsCtrl.GetCatalog("chests");
            foreach (var catalogItem in catalog)
            {
                if (!catalogItem.ValidateCatalogItem())
                {
                    continue;
                }

                var panel = catalogItem.ItemClass == "PersonalChip"
                    ? chipsPanel
                    : resourcesPanel;
                var sourceHandlerState = GetSourceHandlerState(catalogItem);
                var uiInfo = new WorkshopItemUIInfo(sourceHandlerState, catalogItem, 0);
                CreateWorkshopItem(panel, uiInfo);
            }

            chipsPanel.SortWorkshopUIHandlers();
            resourcesPanel.SortWorkshopUIHandlers();
        }

        /// <summary>
        /// Rebuilds the queue and the production list together. Progress entry i fills slot i, and
        /// later slots are empty or locked: with five slots and two progress entries, two slots get
        /// content and three do not. Progress entries beyond SlotsMaxCount are not shown.
        /// </summary>
        private void RefreshWorkshopQueue()
        {
            itemsInProduction.Clear();
            workShopQueue.DestroyAllChilds();
            var progress = PlayFabWorkshopCtrl.PlayerData.Progress;
            for (int inventoryIndex = 0; inventoryIndex < PlayFabWorkshopCtrl.SlotsMaxCount; inventoryIndex++)
            {
                if (progress.Length > inventoryIndex)
                {
                    CreateQueueItemWithContent(progress[inventoryIndex], inventoryIndex);
                }
                else
                {
                    CreateEmptyQueueItem(inventoryIndex);
                }
            }

            ShowPremiumWarningWindowIfNeed();
            // The speed-up step is raised only while the panel is visible and something is in
            // production.
            if (workshopContent.activeSelf&&itemsInProduction.Count>0)
            {
                DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(
                    DynamicTutorialType.WorkShopTutorial, DynamicTutorialStepType.SpeedUpWorkshopItem);
            }
        }

        private void ShowPremiumWarningWindowIfNeed()
        {
            // The warning shows for users without premium whenever the used slots do not exceed
            // all available slots.
            var isPremiumInstructionNeeded = !PlayFabPremiumCtrl.UserHasPremium()
                                             && PlayFabWorkshopCtrl.UsedSlots <= PlayFabWorkshopCtrl.AllAvailableSlots;
            premiumWarningPanel.SetActive(isPremiumInstructionNeeded);
        }

        /// <summary>
        /// Создает пустой элемент воркшопа для очереди
        /// </summary>
        private void CreateEmptyQueueItem(int slotIndex)
        {
            // A slot with no level rule is never locked and keeps offset 0. Otherwise it locks
            // while the player's workshop level is below the requirement: a requirement of 5 at
            // level 3 gives SlotLocked.
            var requiredLevel = PlayFabWorkshopCtrl.SlotsForLevels.FirstOrDefault(slot => slot.SlotIndex == slotIndex);
            int levelOffset = 0;
            var isLocked = false;
            if (requiredLevel != null)
            {
                levelOffset = requiredLevel.RequiredLevel;
                isLocked = PlayFabWorkshopCtrl.PlayerData.Level < levelOffset;
            }

            var emptyItemState = isLocked ? WorkshopHandlerState.SlotLocked : WorkshopHandlerState.Empty;
            var uiInfo = new WorkshopItemUIInfo(emptyItemState, slotIndex, levelOffset);
            CreateWorkshopItem(workShopQueue, uiInfo);
        }

        private void CreateQueueItemWithContent(Core.PlayFab.Structures.WorkshopPlayerData.InProductionItemInfo inProductionItem, int slotIndex)
        {
            var producedItemState = inProductionItem.GetProducedItemState();
            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(inProductionItem.CatalogName, inProductionItem.ItemId);
            var uiInfo = new WorkshopItemUIInfo(producedItemState, catalogItem, slotIndex);

            var workshopItemUiHandler = CreateWorkshopItem(workShopQueue, uiInfo);

            // Only items in production or ready are tracked for ticking; items in other states are
            // displayed but never advanced.
            if (producedItemState.InProduction() || producedItemState.InProductionReady())
            {
                var productionItemInfo = new WorkshopInProductionItemInfo
                {
                    ItemHandler = workshopItemUiHandler,
                    InProductionItemInfo = inProductionItem,
                    ItemUIInfo = uiInfo
                };

                itemsInProduction.Add(productionItemInfo);
            }
        }

        /// <summary>
        /// Reads the "workshopInfo" node from the item's CustomData by serializing it again and
        /// deserializing it into WorkshopItemInfo. Parse failure logs an error and locks the item.
        /// </summary>
        private WorkshopHandlerState GetSourceHandlerState(CatalogItem catalogItem)
        {
            var jsonData = PlayFabSimpleJson.DeserializeObject<JsonObject>(catalogItem.CustomData);
            var serializedWorkshopInfo = PlayFabSimpleJson.SerializeObject(jsonData["workshopInfo"]);
            var workshopItemInfo = PlayFabSimpleJson.DeserializeObject<WorkshopItemInfo>(serializedWorkshopInfo);
            if (workshopItemInfo == null)
            {
                Core.Debug.LogErrorPlayFab("Не смог спарсить данные для воркшопа. ItemId = " + catalogItem.ItemId);
                return WorkshopHandlerState.ContentLocked;
            }

            var state = WorkshopHandlerState.ReadyForProduction;
            // A level lock is only recorded here, so the checks below still run and may return
            // early.
            if (workshopItemInfo.RequiredWorkshopLevel.HasValue && workshopItemInfo.RequiredWorkshopLevel > PlayFabWorkshopCtrl.PlayerData.Level)
            {
                state = WorkshopHandlerState.ContentLocked;
            }

            // Chips for a buyable character that the player does not have return locked at once,
            // skipping the parts-limit check.
            if (catalogItem.IsChip())
            {
                var characterId = catalogItem.GetCharacterId();
                var characterInfo = PlayFabCharacterCtrl.CharactersInfo.FirstOrDefault(info => info.id == characterId);
                if (characterInfo != null && characterInfo.IsBuyable && !PlayFabCharacterCtrl.IsAvailableCharacter(characterId))
                {
                    return WorkshopHandlerState.ContentLocked;
                }
            }

            if (catalogItem.CustomData != null)
            {
                var item = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);
                var partsLimit = PlayFabInventoryCtrl.GetInventoryItemPartsLimit(catalogItem);
                // Runs only when the item is in the inventory with RemainingUses. The total counts
                // queued amounts of the same id, the remaining uses and one more production batch.
                // For example, two queued batches of 3, 10 remaining and a batch of 3 give 19,
                // which exceeds a limit of 18 and locks the item.
                if (item?.RemainingUses.HasValue == true)
                {
                    var currentCount = PlayFabWorkshopCtrl.PlayerData.Progress
                                           .Sum(progressItem => progressItem.ItemId == catalogItem.ItemId ? progressItem.Amount : 0) +
                                       item.RemainingUses + workshopItemInfo.Amount;
                    if (currentCount > partsLimit)
                    {
                        state = WorkshopHandlerState.ContentLocked;
                    }
                }
            }

            return state;
        }

        /// <summary>
        /// Returns null when the prefab lacks a WorkshopItemUIHandler; callers store that value as
        /// it is.
        /// </summary>
        private WorkshopItemUIHandler CreateWorkshopItem(GameObject targetPanel, WorkshopItemUIInfo workshopItemInfo)
        {
            var addedItem = UIHelper.AddChild(targetPanel, workshopItemPrefab);
            var uiInfo = addedItem.GetComponent<WorkshopItemUIHandler>();
            uiInfo?.ConfigureWorkshopItemUI(workshopItemInfo);
            return uiInfo;
        }

        private void ShowLoadingPanel()
        {
            loadingPanel.SetActive(true);
            // Activating the panel first lets its animator play the "Show" state.
            loadingAnimator.Play("Show");
        }

        private void HideLoadingPanel()
        {
            loadingPanel.SetActive(false);
        }

        #endregion

        /// <summary>
        /// This recommendation and ready-items recommendations open the chips tab and use no
        /// details; produce recommendations open the tab given in their details.
        /// </summary>
        public void ShowPanel(UpgradeItemSpeedUpRecommendationDetails details)
        {
            ShowMainPanel(WorkshopShowOption.Chips);
        }

        public void ShowPanel(WorkshopReadyItemsRecommendationDetails details)
        {
            ShowMainPanel(WorkshopShowOption.Chips);
        }

        public void UpdatePanel(WorkshopReadyItemsRecommendationDetails details)
        {
        }

        public Vector2? GetReminderScreenPoint(WorkshopReadyItemsRecommendationDetails details)
        {
            return null;
        }

        public void ShowPanel(WorkshopProduceRecommendationDetails details)
        {
            ShowMainPanel(details.ShowOption);
        }

        public void UpdatePanel(WorkshopProduceRecommendationDetails details)
        {
        }

        public Vector2? GetReminderScreenPoint(WorkshopProduceRecommendationDetails details)
        {
            return null;
        }
    }
}
