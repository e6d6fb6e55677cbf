/*
 * Builds a grid of equipment buttons from prefabs, keeps them in a dictionary keyed by button id,
 * and tracks one selected id whose changes drive SelectionCtrl, the upgrades panel and the
 * OnNewSelection event. Init clears and refills the grid with clickable, draggable copies, adds
 * "new" marks and a configurable number of placeholder children, then picks the first element.
 * Static events from the unlock manager, purchase module and login controller are subscribed in
 * Awake and removed in OnDestroy. The unlock, buy and upgrade click handlers check the selection
 * and currency first, mark the button as waiting, and clear that state when the request's callback
 * returns. Selecting in one grid clears the selection of every linked grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using JetBrains.Annotations;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using PlayFab;
using Core;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace UI.UGUI 
{
    public class EquipmentSelectorGrid : EquipmentSelectorWithCache 
    {
        [SerializeField, UsedImplicitly] private UpgradesDescriptionPanel upgradesDescriptionPanel;
        public GameObject grid;
        public GameObject dragLayer;

        [SerializeField]
        private GameObject warningToBuyCharacter;
        public GameObject newItemPrefab;
        public GameObject commingsoonPrefab;
        public EquipmentSelectorGridSelection SelectionCtrl;
        public MenuCharacterAnimCtrl characterPreviewAnimCtrl;
        private string _sellectedBtnId;
        protected Dictionary<string, GameObject> _buttonsDictionary = new Dictionary<string, GameObject>();
        private List<GameObject> comingSoonButtons = new List<GameObject>();
        [SerializeField]
        private int emptyFieldsCount = 2;

        public string firstElement { get; protected set; }
        public List<EquipmentSelectorGrid> linkedSelectors = new List<EquipmentSelectorGrid>();

        /// <summary>
        /// Instantiates the prefab under parent and clears onClick, onDoubleClick and the selection
        /// flag on the copy, so clicks on it call no handlers until new ones are attached. Refresh
        /// runs only when the prefab has a WeaponUIHandler, and then expects the copy to have one
        /// too.
        /// </summary>
        public static GameObject CoppyButtonTo(GameObject prefab, GameObject parent, bool needDropHandler)
        {
            var copy = UIHelper.AddChild(parent, prefab);
            var uiHandler = copy.GetComponent<UIHandler>();
            uiHandler.onClick = null;
            uiHandler.onDoubleClick = null;
            uiHandler.Selection = false;
            var weaponUiHandler = prefab.GetComponent<WeaponUIHandler>();
            if (weaponUiHandler != null)
            {
                copy.GetComponent<WeaponUIHandler>().Refresh();
            }
            if(needDropHandler)
                copy.AddComponent<EquipmentSlotDropHandler>();
            copy.SetActive(true);
            return copy;
        }
        [UsedImplicitly]
        private void Awake()
        {
            // These subscriptions are to static events and are undone one for one in OnDestroy;
            // without that, a destroyed grid would keep receiving calls.
            UnlockableItemsManager.onUnlockFinishedDelegate += ReconfigureUnlockableItemUI;
            UnlockableItemsManager.onNewItemDelegate += MarkButtonAsNewlyUnlocked;

            Network.Purchases.PurchaseModule.OnInitializeCallback += OnInitializePurchaserCallback;
            PlayFabLoginCtrl.onLogOut += OnLogOut;

            // Registers BuyCallBack for equipment purchase results; OnDestroy unregisters it.
            EquipmentPurchaseExtensions.StartCoroutine(BuyCallBack);
        }

        private void OnInitializePurchaserCallback()
        {
            RefreshSelectedBtn();
        }

        /// <summary>
        /// Does nothing when nothing is selected; otherwise it pushes the selected button to
        /// SelectionCtrl again so prices and buttons are redrawn, and raises OnNewSelection again.
        /// It runs after purchaser initialisation and after buy results, when prices or ownership
        /// may have changed.
        /// </summary>
        private void RefreshSelectedBtn()
        {
            if (string.IsNullOrEmpty(_sellectedBtnId))
            {
                return;
            }
            var btn = GetButton(_sellectedBtnId);
            if (SelectionCtrl != null)
            {
                SelectionCtrl.RefreshPricesAndButtons(btn);
            }
            OnNewSelection?.Invoke(SelectedBtn);
        }

        /// <summary>
        /// Runs each time the grid is shown and re-syncs the buttons of player-unlockable items
        /// with the unlock manager and NewItemsCtrl; all other buttons are left untouched.
        /// </summary>
        protected virtual void OnEnable()
        {
            foreach (string buttonId in _buttonsDictionary.Keys)
            {
                GameObject buttonObject = _buttonsDictionary[buttonId];

                UIHandler uiHandler = buttonObject.GetComponent<UIHandler>();
                if (uiHandler == null || !uiHandler.IsPlayerUnlockableItem())
                {
                    continue;
                }
                
                uiHandler.UpdateUnlockableItemState();
                // Returns the button to the grid; while dragged it is parented under dragLayer by
                // OnBeginDragSuccesful.
                buttonObject.transform.SetParent(grid.transform);
                // Adds the new-unlocked mark only if it is missing and removes it when the item is
                // no longer listed, so repeated enables never stack marks.
                if (NewItemsCtrl.ContainsUnlockedItem(buttonId))
                {
                    if (!uiHandler.HasNewUnlockedItemMark())
                    {
                        UIHelper.AddChild(buttonObject, GameButtonPrefabs.NewUnlockedItemMark);
                    }
                }
                else
                {
                    if (uiHandler.HasNewUnlockedItemMark())
                    {
                        uiHandler.RemoveNewUnlockedItemMark();
                    }
                }
            }
            
            // Sorting runs again because SetParent moves a reparented button to the end of the
            // grid's children.
            grid.SortChilds();
        }
        
        [UsedImplicitly]
        private void OnDestroy()
        {
            UnlockableItemsManager.onUnlockFinishedDelegate -= ReconfigureUnlockableItemUI;
            UnlockableItemsManager.onNewItemDelegate -= MarkButtonAsNewlyUnlocked;

            Network.Purchases.PurchaseModule.OnInitializeCallback -= OnInitializePurchaserCallback;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;

            EquipmentPurchaseExtensions.StopCoroutine(BuyCallBack);
        }

        /// <summary>
        /// On logout every new-unlocked mark is removed, so the next user's grid does not show
        /// them.
        /// </summary>
        private void OnLogOut()
        {
            foreach (GameObject buttonObject in _buttonsDictionary.Values)
            {
                UIHandler uiHandler = buttonObject.GetComponent<UIHandler>();
                if (uiHandler != null && uiHandler.HasNewUnlockedItemMark())
                {
                    uiHandler.RemoveNewUnlockedItemMark();
                }
            }
        }

        /// <summary>
        /// Destroys both the registered buttons and the placeholders. Resetting firstElement to
        /// empty lets ProcessNew record the first id of the next fill.
        /// </summary>
        protected virtual void Clear()
        {
            foreach (var btn in _buttonsDictionary)
                Destroy(btn.Value);

            foreach (var btn in comingSoonButtons)
                Destroy(btn);

            _buttonsDictionary.Clear();
            comingSoonButtons.Clear();
            firstElement = string.Empty;
        }

        protected virtual bool HasButtonId(string id)
        {
            if (string.IsNullOrEmpty(id))
                return false;
            return _buttonsDictionary.ContainsKey(id);
        }

        /// <summary>
        /// Order matters: Clear first, then each prefab is instantiated and registered, the buttons
        /// are sorted, and only then are the placeholders appended, so they stay after the sorted
        /// buttons. SetFirst finally overwrites firstElement from the grid's first child.
        /// </summary>
        protected void FillGrid(IEnumerable<GameObject> buttonsArray)
        {
            this.Clear();

            foreach (GameObject btnPrefab in buttonsArray)
            {
                GameObject btn = InitIcon(btnPrefab, false);
                ProcessNew(btn);
            }
            grid.SortChilds();
            FillEmpty(commingsoonPrefab);
            SetFirst();
        }

        /// <summary>
        /// Wires the copy's click and double-click to this grid. The new-unlocked mark and the
        /// new-item mark are checked independently, so a button can get both. Unique items are not
        /// made draggable.
        /// </summary>
        protected GameObject InitIcon(GameObject btnPrefab, bool uniqueItem)
        {
            var btn = UIHelper.AddChild(grid, btnPrefab);
            var uiHandler = btn.GetComponent<UIHandler>();
            uiHandler.SetSortingName();
            uiHandler.onClick += OnClick;
            uiHandler.onDoubleClick += OnDoubleClick;
            
            if (NewItemsCtrl.ContainsUnlockedItem(uiHandler.GetUniqueName()))
            {
                UIHelper.AddChild(btn, GameButtonPrefabs.NewUnlockedItemMark);
            }
            
            if (NewItemsCtrl.ContainsItem(uiHandler.GetUniqueName()))
                UIHelper.AddChild(btn, newItemPrefab);

            if(!uniqueItem)
                MakeButtonDraggable(btn);

            return btn;
        }
        /// <summary>
        /// If the button already has a DraggableButton, it logs an error and returns without
        /// subscribing again, so drag start is never handled twice.
        /// </summary>
        private void MakeButtonDraggable(GameObject button)
        {
            if (button.GetComponent<DraggableButton>() != null)
            {
                Debug.LogErrorUI("Draggable button already exists!");
                return;
            }
            var draggableButton = button.AddComponent<DraggableButton>();
            draggableButton.OnBeginDragSuccesful += OnBeginDragSuccesful;
        }
        /// <summary>
        /// While dragged, the button leaves the grid and sits under dragLayer.
        /// </summary>
        private void OnBeginDragSuccesful(GameObject dragButton)
        {
            dragButton.gameObject.transform.SetParent(dragLayer.transform);
        }
        /// <summary>
        /// Dictionary.Add throws on a duplicate id, and the catch logs the button's name instead.
        /// Such a button stays in the grid but cannot be found by GetButton. firstElement becomes
        /// the first id that is registered.
        /// </summary>
        protected void ProcessNew(GameObject btnInstance)
        {
            try
            {
                string id = GetButtonId(btnInstance);
                _buttonsDictionary.Add(id, btnInstance);
                if (string.IsNullOrEmpty(firstElement))
                    firstElement = id;
            }
            catch (Exception)
            {
                Debug.LogError(btnInstance.name);
            }
        }

        /// <summary>
        /// Uses the grid's first child, or its second child when the first has no UIHandler, and
        /// replaces the id that ProcessNew recorded with that child's id.
        /// </summary>
        protected virtual void SetFirst()
        {
            if (grid.transform.childCount > 0)
            {
                var child = grid.transform.GetChild(0);
                if (child.GetComponent<UIHandler>() == null)
                    child = grid.transform.GetChild(1);
                if (child != null)
                    firstElement = GetButtonId(child.gameObject);
            }
        }

        /// <summary>
        /// Adds emptyFieldsCount placeholders (2 by default), or none when the prefab is null or
        /// the count is zero or less. They are tracked only in comingSoonButtons, so Clear destroys
        /// them but they are never looked up by id.
        /// </summary>
        private void FillEmpty(GameObject emptyPrefab)
        {
            if (emptyPrefab == null)
                return;
            if (emptyFieldsCount <= 0)
                return;
            for (int i = 0; i < emptyFieldsCount; i++)
            {
                var btn = UIHelper.AddChild(grid, emptyPrefab);
                comingSoonButtons.Add(btn);
            }
        }

        public override void UpdateState()
        {
            SelectionCtrl.UpdateCurrentItemState();
        }
        public override void UpdateUpgradeNowPrice(string newValue, bool available)
        {
            SelectionCtrl.UpdateUpgradeNowPrice(newValue, available);
        }

        /// <summary>
        /// Raises OnAcceptSelection with the selected id; with nothing selected it does nothing.
        /// </summary>
        public void OnClickAccept()
        {
            if (string.IsNullOrEmpty(SelectedBtn))
                return;
            OnAcceptSelection?.Invoke(SelectedBtn);
        }

        /// <summary>
        /// A user without premium who already has at least one item unlocking gets a warning window
        /// that offers OnClickBuyUnlock, the paid path. Everyone else starts the unlock at once.
        /// </summary>
        public void OnClickStartUnlock()
        {
            if (string.IsNullOrEmpty(SelectedBtn))
            {
                    return;
            }

            // Control to show premium warning on unloack.
            if (PlayFabPremiumCtrl.UserHasPremium() == false && UnlockableItemsManager.CurrentlyUnlockingItemsCount() > 0)
            {
                NotificationViewManager.ShowPremiumUnlockWarningWindow(SelectedBtn, OnClickBuyUnlock);
            }
            else
            {
                // The button is marked as waiting before the request. The callback clears that
                // mark for the id the manager returns and reconfigures the selected item's UI.
                SetWaitingRequestStatusForButtonWithId(SelectedBtn, true);
                SelectionCtrl.ConfigureUIForUnlockableItem(SelectedBtn, true);

                UnlockableItemsManager.StartUnlockItemWithId(SelectedBtn, (result, itemId) =>
                {
                    SetWaitingRequestStatus(false, itemId);
                });
            }
        }

        public void OnClickBuyUnlock()
        {
            if (string.IsNullOrEmpty(SelectedBtn))
            {
                return;
            }
            // Compares the unlock price with the "MO" balance. For example, a price of 50 with a
            // balance of 30 opens the insufficient-funds window with 20 and sends no request.
            int requiredAmount = UnlockableItemsManager.UnlockableItemInfoWithId(SelectedBtn).unlockPrice;
            int userCurrency = PlayFabUserInfoCtrl.GetCurrency("MO");
            if (requiredAmount > userCurrency)
            {
                NotificationViewManager.ShowInsufficientFundsWindow(requiredAmount - userCurrency, InsufficientFundsWindowType.Money, null, null);
                return;
            }
            
            SetWaitingRequestStatusForButtonWithId(SelectedBtn, true);
            SelectionCtrl.ConfigureUIForUnlockableItem(SelectedBtn, true);

            UnlockableItemsManager.PayForUnlockItemWithId(SelectedBtn, (result, itemId) =>
            {
                SetWaitingRequestStatus(false, itemId);
            }, null);
        }

        public void OnClickBuyItemButton()
        {
            if (string.IsNullOrEmpty(SelectedBtn))
                return;
            // Only hard-currency prices are checked against the "MO" balance. For example, a price
            // of 120 with a balance of 100 shows a shortfall of 20. Other currencies go straight
            // to the buy ticket.
            var item = PurchasableItemsManager.GetPurchasableItemInfo(_sellectedBtnId);
            if (item == null)
                return;

            int userCurrency = PlayFabUserInfoCtrl.GetCurrency("MO");
            if (item.Currency.IsHardCurrency() && item.Price > userCurrency)
            {
                NotificationViewManager.ShowInsufficientFundsWindow((int)item.Price - userCurrency, InsufficientFundsWindowType.Money, null, null);
                return;
            }

            // The waiting mark set here is cleared in BuyCallBack once a result for this grid's
            // item arrives.
            SetWaitingRequestStatusForButtonWithId(SelectedBtn, true);
            SelectionCtrl.ConfigureUIForUnlockableItem(SelectedBtn, true);
            SmartPurchasableItemManager.CreateBuyTicket(SelectedBtn, Network.Purchases.PurchaseTicket.TicketType.Equipment);
        }

        /// <summary>
        /// A successful result is ignored unless at least one bought item belongs to this grid; if
        /// one does, the waiting state is cleared for every item in the list. A failed result or
        /// null items skip straight to the refresh. The refresh runs at once and again on the next
        /// frame.
        /// </summary>
        private void BuyCallBack(bool result, List<SmartPurchasableItemManager.BuyedItem> items, PlayFabError error)
        {
            if (result && items != null)
            {
                int index = items.FindIndex(i => IsSelectorId(i.ItemId));
                if (index < 0)
                    return;

                foreach (var item in items)
                {
                    SetWaitingRequestStatus(false, item.ItemId);
                }
            }

            RefreshSelectedBtn();
            StartCoroutine(LateUpdateButtons());
        }

        /// <summary>
        /// yield return null waits one frame before the second refresh.
        /// </summary>
        private System.Collections.IEnumerator LateUpdateButtons()
        {
            yield return null;

            RefreshSelectedBtn();
        }

        /// <summary>
        /// Sets or clears a button's waiting mark, then re-checks the selected item's unlock UI.
        /// </summary>
        private void SetWaitingRequestStatus(bool active, string itemId)
        {
            SetWaitingRequestStatusForButtonWithId(itemId, active);
            ReconfigureUnlockableItemUI(itemId);
        }

        /// <summary>
        /// Each check can stop the upgrade: no selection; another item already being upgraded,
        /// which shows a warning inside AvailableUpgradeSelectedItem; or the character warning.
        /// Only then does the panel open.
        /// </summary>
        public void OnClickUpgrade()
        {
            if (string.IsNullOrEmpty(_sellectedBtnId))
                return;
            if (AvailableUpgradeSelectedItem())
                return;
            // Uses the button's GunId when the button exists, has a WeaponUIHandler and a non-null
            // GunId; otherwise it uses the button id itself.
            string itemId = GetButton(_sellectedBtnId)?.GetComponent<WeaponUIHandler>()?.GunId ?? _sellectedBtnId;
            if (ShowWarningWindow())
                return;
            upgradesDescriptionPanel.Show(true);
            upgradesDescriptionPanel.SetItemInfo(itemId);
        }

        /// <summary>
        /// Returns true and shows the warning only when a warning object is assigned, the selected
        /// character is not among the available characters, and the selected button id is one of
        /// that character's unique items. It checks the raw button id, not the GunId.
        /// </summary>
        private bool ShowWarningWindow()
        {
            if (warningToBuyCharacter != null)
            {
                if (!PlayFabCharacterCtrl.AvaileableCharacters.Contains(PlayFabEquipmentCtrl.SelectedCharacter))
                {
                    string[] uniqueItems = UniqueItemsManager.UniqueItems(PlayFabEquipmentCtrl.SelectedCharacter);
                    if (uniqueItems.Contains(_sellectedBtnId))
                    {
                        warningToBuyCharacter.gameObject.SetActive(true);
                        return true;
                    }
                }
            }
            return false;
        }

        public void OnClickUpgradeNow()
        {
            OnClickUpgrade();
        }

        public void OnClickAboutButton()
        {
            if (string.IsNullOrEmpty(_sellectedBtnId))
                return;
            string itemId = GetButton(_sellectedBtnId)?.GetComponent<WeaponUIHandler>()?.GunId ?? _sellectedBtnId;
            upgradesDescriptionPanel.Show(true);
            upgradesDescriptionPanel.SetItemInfo(itemId);
        }

        /// <summary>
        /// Returns true to mean "blocked". It returns false when no item is being upgraded or the
        /// selected item is that same item; otherwise it shows the character warning or the premium
        /// upgrade warning and returns true.
        /// </summary>
        public bool AvailableUpgradeSelectedItem()
        {
            string currentUpgradedItemId = PlayFabUpgradeCharacteristicsCtrl.GetCurrentUpgradableItemId();
            if (string.IsNullOrEmpty(currentUpgradedItemId))
                return false;

            string itemId = GetButton(_sellectedBtnId)?.GetComponent<WeaponUIHandler>()?.GunId ?? _sellectedBtnId;
            if (currentUpgradedItemId == itemId)
                return false;
            if (ShowWarningWindow())
                return true;
            NotificationViewManager.ShowPremiumUpgradeWarningWindow(currentUpgradedItemId, itemId);
            return true;
        }

        public void SetNewSelection(string newId)
        {
            ClearLinkeds();
            SelectedBtn = newId;
        }

        /// <summary>
        /// A double click selects the button and then accepts it.
        /// </summary>
        public void OnDoubleClick(GameObject buttonObj)
        {
            OnClick(buttonObj);
            OnClickAccept();
        }

        public void OnClick(GameObject buttonObj)
        {
            ClearLinkeds();
            SelectedBtn = GetButtonId(buttonObj);
        }

        public override void ForceSelectButtonId(string buttonId)
        {
            SetNewSelection(buttonId);
        }

        /// <summary>
        /// Sets each non-null linked grid's selection to null. Through its setter this deselects
        /// that grid's button and raises its OnNewSelection; grids with nothing selected stay
        /// unchanged, because the setter returns early on an equal value.
        /// </summary>
        protected void ClearLinkeds()
        {
            foreach (var grid in linkedSelectors)
            {
                if (grid != null)
                    grid.SelectedBtn = null;
            }
        }

        public string SelectedButton => SelectedBtn;

        /// <summary>
        /// Setting the current value again returns early, so no duplicate events fire.
        /// SelectionCtrl receives null when the id is empty or not in this grid. The panel gets the
        /// raw id, not the GunId.
        /// </summary>
        public virtual string SelectedBtn
        {
            get
            {
                return _sellectedBtnId;
            }
            set
            {
                if (value == _sellectedBtnId)
                    return;
                if (!string.IsNullOrEmpty(_sellectedBtnId))
                {
                    var currentButton = GetButton(_sellectedBtnId);
                    if (currentButton)
                    {
                        var prevUIhandler = currentButton.GetComponent<UIHandler>();
                        prevUIhandler.Selection = false;
                    }
                }
                _sellectedBtnId = value;
                var btn = GetButton(_sellectedBtnId);
                if (SelectionCtrl != null)
                    SelectionCtrl.SetSelection(btn);
                OnNewSelection?.Invoke(SelectedBtn);
                if (!string.IsNullOrEmpty(_sellectedBtnId))
                {
                    // Casting to object compares only the reference and skips Unity's overloaded
                    // null check, so only an unassigned panel is skipped.
                    if ((object)upgradesDescriptionPanel != null)
                        upgradesDescriptionPanel.SetItemInfo(_sellectedBtnId);
                }
            }
        }
        
        public override void Init(IEnumerable<GameObject> buttonsArray)
        {
            FillGrid(buttonsArray);
        }
        
        /// <summary>
        /// Returns null for an empty or unknown id. The lookup goes through the virtual
        /// HasButtonId.
        /// </summary>
        public override GameObject GetButton(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            if (HasButtonId(id))
                return _buttonsDictionary[id];

            return null;
        }

        public override bool IsSelectorId(string id)
        {
            return HasButtonId(id);
        }

        /// <summary>
        /// After Clear, firstElement is empty, so this clears the selection.
        /// </summary>
        public override void SelectFirst()
        {
            ClearLinkeds();
            SelectedBtn = firstElement;
        }

        /// <summary>
        /// Only acts when the id belongs to an unlockable item and to a button in this grid.
        /// </summary>
        private void SetWaitingRequestStatusForButtonWithId(string itemId, bool waitingForRequest)
        {
            if (!string.IsNullOrEmpty(itemId) && UnlockableItemsManager.IsUnlockableItemWithId(itemId))
            {
                GameObject processedButton = GetButton(itemId);
                if (processedButton != null)
                {
                    processedButton.GetComponent<UIHandler>().SetWaitingForRequest(waitingForRequest);
                }
            }
        }

        /// <summary>
        /// The selected item is reconfigured when it is the processed item, or when its state is
        /// unlocking or locked, whatever item was processed.
        /// </summary>
        private void ReconfigureUnlockableItemUI(string processedItem)
        {
            if (!string.IsNullOrEmpty(SelectedBtn) && UnlockableItemsManager.IsUnlockableItemWithId(SelectedBtn))
            {
                UnlockableItemFrontendState state = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(SelectedBtn);

                bool upgradeableItem = (state == UnlockableItemFrontendState.ItemUnlocking || state == UnlockableItemFrontendState.ItemLocked);
                if (processedItem == SelectedBtn || upgradeableItem)
                {
                    SelectionCtrl.ConfigureUIForUnlockableItem(SelectedBtn, false);
                }
            }
        }
        
        private void MarkButtonAsNewlyUnlocked(string newUnlockedItemId)
        {
            if (!string.IsNullOrEmpty(newUnlockedItemId))
            {
                GameObject newItemButton = GetButton(newUnlockedItemId);
                if (newItemButton != null)
                {
                    UIHandler uiHandler = newItemButton.GetComponent<UIHandler>();
                    // Adds the mark only if NewItemsCtrl lists the item and the button has none
                    // yet, so repeated events add a single mark.
                    if (NewItemsCtrl.ContainsUnlockedItem(newUnlockedItemId) && !uiHandler.HasNewUnlockedItemMark())
                    {
                        UIHelper.AddChild(newItemButton, GameButtonPrefabs.NewUnlockedItemMark);
                    }
                }
            }
        }
    }
}
