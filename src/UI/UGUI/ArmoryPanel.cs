/*
 * Runs the armory screen, where the player picks one of their guns from a grid and either pays to
 * calibrate it or inserts a perk (upgrade) into it. The two modes are switched through Animator
 * triggers and the State enum. Enabling the panel builds the gun buttons from the PlayFab
 * inventory and enters calibration mode, and disabling it destroys them. Inventory and character
 * events refresh buttons, upgrades and currency while the panel is active. Server requests are
 * asynchronous: isUpgrading and isSelling block selection and mode changes until a callback or
 * request-window choice clears them, and the currency display shows a predicted balance until the
 * server replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using PlayFab.ClientModels;
using Shared.Models;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ArmoryPanel : MonoBehaviour
    {

        /// <summary>
        /// None only before a layer is first shown or after OnDisable; OnClickToggle flips between
        /// the other two values and does nothing on None.
        /// </summary>
        protected enum State
        {
            None                = 0,
            CalibrateGun        = 100,
            UpgradePerk         = 200,
        }

        /// <summary>
        /// Trigger names on the panel's Animator; both are reset before one is set so only one
        /// layer transition is pending at a time.
        /// </summary>
        private const string AnimatorCalibrateParam = "CalibrationLayer";
        private const string AnimatorPerksParam = "PerksLayer";

        /// <summary>
        /// Initialised with an empty delegate so they can be invoked without a null check when
        /// nobody has subscribed.
        /// </summary>
        public static event Action<bool> OnAnyGunCalibrated = delegate { };
        public static event Action<bool> OnAnyPerkInserted = delegate { };

        /// <summary>
        /// Assigned to _selectedUpgrade when a sold upgrade has no instance left.
        /// </summary>
        private const string EmptyUpgrade = "";
        
        public CalibratingRequestWindow requestWindow;

        public GameObject yourGuns;
        public GameObject upgradesGrid;
        public ArmoryGunRTCtrl gunRTCtrl;
        
        public Text       calibratePriceLabel;
        public Text       upgradePriceLabel;
        
        public ArmoryPerksPanel perksPanel;
        public ManageableScroll weaponsScroll;

        
        private State _state = State.None;
        private ArmoryPanelVisualCtrl _visualCtrl;

        /// <summary>
        /// Holds the GunId of the last clicked gun button and is the key sent with calibration and
        /// perk insertion requests.
        /// </summary>
        private string _selectedGunClass = string.Empty;
        /// <summary>
        /// Holds an item instance id taken from GunUpgradeUIHandler.GetFreeItemInstanceId, not an
        /// item id; null or empty means no upgrade is chosen.
        /// </summary>
        private string _selectedUpgrade = string.Empty;

        /// <summary>
        /// Assumes a gun has been selected, because selectedGunHandler is null before the first
        /// selection and right after OnUpdateCharacter.
        /// </summary>
        public GameObject SelectedGunButton
        {
            get { return selectedGunHandler.gameObject; }
        }
        
        private WeaponUIHandler selectedGunHandler = null;
        /// <summary>
        /// Tracks only which gun button currently shows the selection highlight, so
        /// SelectGunButtonVisual can switch it off.
        /// </summary>
        private WeaponUIHandler lastSelectedGun = null;

        private readonly List<GameObject> yourGunBtns = new List<GameObject>();
        /// <summary>
        /// One button per distinct upgrade ItemId; each button carries every inventory instance of
        /// that item.
        /// </summary>
        private readonly List<GameObject> upgradeBtns = new List<GameObject>();
        
        /// <summary>
        /// These flags are checked by the layer switches and click handlers so nothing changes
        /// while a request is in flight.
        /// </summary>
        private bool isSelling;
        private bool isUpgrading;

        public static Action onNewUpgrade;

        private GameObject _lastSelectedUpgradeBtn;

        private Animator animator = null;

        [SerializeField]
        private float localScaleForElements = 0.73f;

        [SerializeField]
        private GameObject buyButton;
        
        #region MonoBehaviour
        
        [UsedImplicitly]
        private void Awake()
        {
            // Subscriptions live from Awake to OnDestroy, so they also fire while the panel is
            // disabled; the inventory and character handlers check activeSelf themselves.
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;

            _visualCtrl = GetComponent<ArmoryPanelVisualCtrl>();
            animator = GetComponent<Animator>();

            requestWindow.OnApplyCalibrating += OnChooseApplyCalibration;
            requestWindow.OnCancelCalibrating += OnChooseCancelCalibration;
            requestWindow.OnRepeatCalibrating += OnChooseRepeatCalibration;

            PlayFabEquipmentCtrl.OnUpdateCharacter += OnUpdateCharacter;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;

            requestWindow.OnApplyCalibrating -= OnChooseApplyCalibration;
            requestWindow.OnCancelCalibrating -= OnChooseCancelCalibration;
            requestWindow.OnRepeatCalibrating -= OnChooseRepeatCalibration;
            
            PlayFabEquipmentCtrl.OnUpdateCharacter -= OnUpdateCharacter;
        }

        private void OnUpdateCharacter()
        {
            // Unity's overloaded == also treats a destroyed object as null here.
            if (gameObject == null || !gameObject.activeSelf)
                return;
            
            // Clearing the handler before the manual disable/enable cycle keeps SelectGun from
            // reusing a button of the previous character.
            selectedGunHandler = null;
            OnDisable();
            OnEnable();
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Armory, true);

            DynamicTutorialsController.Instance.StopAllTutorials();
            DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.SetPerksTutorial, DynamicTutorialStepType.SelectPerk);

            buyButton.SetActive(false);

            // Buttons must exist before ShowCalibratingLayer, which selects a gun from this grid.
            CreateAllPlayerGuns();
            ShowCalibratingLayer();
            // Clears the calibration trigger that ShowCalibratingLayer has just set, so no
            // transition is left pending from that call.
            animator.ResetTrigger(AnimatorCalibrateParam);
            animator.ResetTrigger(AnimatorPerksParam);

            RefreshCurrency(false);

            gunRTCtrl.gameObject.SetActiveSafe(true);

            // The panel drives the currency display itself while open, through predicted balances
            // and explicit UpdateCurrency calls; OnDisable turns automatic updates back on.
            CurrencyDisplay.This.automaticUpdate = false;

            ShowCalibratingTutorials(true);
            ShowPerksTutorials(true);
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Armory, false);

            yourGunBtns.Clear();
            yourGuns.DestroyAllChilds();

            CurrencyDisplay.This.automaticUpdate = true;
            
            // Resetting to None lets the next OnEnable get past the early return in
            // ShowCalibratingLayer.
            _state = State.None;
            if (gunRTCtrl != null)
                gunRTCtrl.gameObject.SetActiveSafe(false);
        }

        #endregion
        
        #region New logic helpers
        /// <summary>
        /// Creates one button per owned gun, with the prefab chosen by its prototype, then orders
        /// buttons by GameObject name with an ordinal compare and matches sibling order to the
        /// list. For example, names "B" and "a" end in that order, because 'B' (66) sorts before
        /// 'a' (97).
        /// </summary>
        private void CreateAllPlayerGuns()
        {
            var guns = PlayFabInventoryGuns.GetGuns();

            foreach(var gun in guns)
            {
                GameObject button = GameButtonPrefabs.WeaponIdToButton(gun.Prototype);
                GameObject go = UIHelper.AddChild(yourGuns, button);
                go.transform.localScale = new Vector3(localScaleForElements, localScaleForElements, localScaleForElements);

                WeaponUIHandler handler = go.GetComponent<WeaponUIHandler>();
                handler.DontShowLevelAndTimer = true;

                handler.Refresh();
    
                handler.onClick += OnWeaponButtonClick;
                yourGunBtns.Add(go);
            }
            yourGunBtns.Sort((item1, item2) => string.CompareOrdinal(item1.name, item2.name));

            for (int i = 0; i < yourGunBtns.Count; i++)
            {
                yourGunBtns[i].transform.SetSiblingIndex(i);
            }
        }

        /// <summary>
        /// Shows only upgrade buttons whose ItemId is in the gun prototype's AvailablePerks. If the
        /// chosen upgrade is hidden, the selection, its visual and its highlight are cleared.
        /// </summary>
        private void FilterAvailableUpgrades(InGameGunModel gun)
        {
            if (selectedGunHandler != null)
            {
                foreach (var u in upgradeBtns)
                {
                    var handler = u.GetComponent<GunUpgradeUIHandler>();
                    var isAvailable = gun.prototype.AvailablePerks.Contains(handler.ItemId);
                    u.SetActive(isAvailable);

                    // Compares with the button's current free instance id, the same kind of value
                    // OnClickUpgrade stored.
                    if (!isAvailable && _selectedUpgrade == handler.GetFreeItemInstanceId())
                    {
                        _selectedUpgrade = string.Empty;

                        _visualCtrl.SetUpgrade(null, true);
                        SelectUpgradeButtonVisual(null);
                    }
                }
            }

            RefreshUpgradesDescription();
        }

        private void ShowAllGuns()
        {
            foreach (GameObject b in yourGunBtns)
            {
                b.SetActive(true);
            }
        }
        #endregion

        #region Handlers

        public void ToCalibrating()
        {
            ShowCalibratingLayer();
        }

        public void ToUpgrades()
        {
            ShowUpgradeLayer();
        }

        public void ShowCalibratingLayer(string weapon = null)
        {
            // && binds tighter than ||, so the call is blocked during any request, but while
            // already calibrating it is skipped only when no weapon is given; passing a weapon
            // reselects that gun.
            if (isSelling || isUpgrading || _state == State.CalibrateGun && weapon == null)
            {
                return;
            }

            animator.ResetTriggers(AnimatorPerksParam, AnimatorCalibrateParam);
            animator.SetTrigger(AnimatorCalibrateParam);

            _state = State.CalibrateGun;

            _visualCtrl.ShowBasicCalibrationInfo();
                        
            // A chosen perk has no meaning in calibration mode, so the selection and its visual
            // are dropped.
            _selectedUpgrade = string.Empty;
            _visualCtrl.SetUpgrade(null, false);

            ShowAllGuns();
            // ShowAllGuns unhides every button first, then RefreshPlayerGuns hides the unique guns
            // of other characters again.
            RefreshPlayerGuns();

            SelectGun(true, weapon);
        }

        public void ShowUpgradeLayer(string weapon = null)
        {
            // Unlike the calibration layer, this returns whenever the upgrade layer is already
            // shown, even if a weapon is given.
            if (isSelling || isUpgrading || _state == State.UpgradePerk)
            {
                return;
            }

            animator.ResetTriggers(AnimatorPerksParam, AnimatorCalibrateParam);
            animator.SetTrigger(AnimatorPerksParam);

            _state = State.UpgradePerk;

            // The upgrade grid is rebuilt before SelectGun, because selecting a gun filters these
            // buttons by its perks.
            ShowUpgrades();
            _visualCtrl.ShowBasicUpgradesInfo();

            RefreshUpgradesDescription();

            SelectGun(true, weapon);
        }

        /// <summary>
        /// Refreshes existing gun buttons instead of recreating them, then rebuilds the upgrade
        /// grid and the currency shown.
        /// </summary>
        private void OnUpdateInventory()
        {
            if (gameObject.activeSelf)
            {
                RefreshPlayerGuns();
                ShowUpgrades();
                RefreshUpgradesDescription();
                RefreshCurrency();
            }
        }

        /// <summary>
        /// Unique guns that belong to another character are hidden, and the current character's
        /// unique guns are moved to the front of the grid. Each is moved in list order, so two
        /// unique guns U1 then U2 end up as U2, U1 at the top.
        /// </summary>
        private void RefreshPlayerGuns()
        {
            var guns = UniqueItemsManager.UniqueGuns();
            foreach (var btn in yourGunBtns)
            {
                var handler = btn.GetComponent<WeaponUIHandler>();
                handler.Refresh();
                if (guns.Contains(handler.GunId))
                {
                    if (!UniqueItemsManager.IsUniqueItemForCurrentCharacter(handler.GunId))
                    {
                        btn.SetActive(false);
                    }
                    else
                    {
                        btn.transform.SetAsFirstSibling();
                    }
                }
            }
        }

        private void RefreshUpgradesDescription()
        {
            if (string.IsNullOrEmpty(_selectedUpgrade))
            {
                // Counts hidden upgrade buttons too, so the "choose" hint shows as long as any
                // upgrade is owned.
                var dummyHint = Localization.Get(upgradeBtns.Count > 0 ? "craft_screen_choose_upgrade_hint" : "craft_screen_no_upgrades_hint");
                _visualCtrl.ShowUpgradeDescription(dummyHint);
            }
            else
            {
                var handler = GetUpgradeById(_selectedUpgrade);
                _visualCtrl.ShowUpgradeDescription(handler);
            }
        }

        private void RefreshCurrency(bool moneyAnimated = true)
        {
            CurrencyDisplay.This.UpdateCurrency(moneyAnimated);
        }
        
        /// <summary>
        /// Reconciles the upgrade grid with the inventory. Buttons whose ItemId is gone are
        /// destroyed, and surviving buttons lose their instance lists. Each sorted instance is then
        /// added to its item's button, or a new button is created. For example, instances A#2, A#1
        /// and B#1 sort as A#1, A#2, B#1, which gives button A the instances A#1 then A#2 and gives
        /// B one button.
        /// </summary>
        private void ShowUpgrades()
        {
            var sortedUpgrades = new List<ItemInstance>(PlayFabInventoryCtrl.GunUpgrades);
            // Sorts on the concatenated ItemId and ItemInstanceId with a culture-sensitive
            // compare, so instances of one item are grouped together.
            sortedUpgrades.Sort((x, y) => string.Compare(x.ItemId + x.ItemInstanceId, y.ItemId + y.ItemInstanceId));

            var deleteList = new List<GameObject>();
            foreach (var obj in upgradeBtns)
            {
                var handler = obj.GetComponent<GunUpgradeUIHandler>();
                var itemInstance = sortedUpgrades.Find(x => handler.ItemId == x.ItemId);
                if (itemInstance == null)
                {
                    deleteList.Add(obj);
                }
                else
                {
                    handler.ClearItemInstanceIds();
                }
            }
            
            foreach (var obj in deleteList)
            {
                // Removing from the list right away keeps the Find below from matching a button
                // whose Destroy has not taken effect yet.
                upgradeBtns.Remove(obj);
                Destroy(obj);
            }

            foreach (var item in sortedUpgrades)
            {
                var oldItem = upgradeBtns.Find(x => x.GetComponent<GunUpgradeUIHandler>().ItemId == item.ItemId);
                if (oldItem != null)
                {
                    var handler = oldItem.GetComponent<GunUpgradeUIHandler>();
                    handler.AddItemInstanceId(item);
                    handler.Selection = false;
                }
                else
                {
                    GameObject go = UIHelper.AddChild(upgradesGrid.gameObject, GameButtonPrefabs.GunUpgrade);
                    go.transform.localScale = new Vector3(localScaleForElements, localScaleForElements, localScaleForElements);
                    var script = go.GetComponent<GunUpgradeUIHandler>();
                    script.SetUpgrade(item.ItemId, item);
                    script.onClick += OnClickUpgrade;

                    // Adding at once lets a second instance of the same new ItemId, later in this
                    // loop, find this button instead of creating another.
                    upgradeBtns.Add(go);
                }
            }

            RefreshUpgradesDescription();
        }

        private GunUpgradeUIHandler GetUpgrade(string instanceId)
        {
            foreach (var u in upgradeBtns)
            {
                var upgradeUI = u.GetComponent<GunUpgradeUIHandler>();
                if (upgradeUI != null && upgradeUI.ContainsItemInstanceId(instanceId))
                {
                    return upgradeUI;
                }
            }
            return null;
        }

        /// <summary>
        /// Needs a chosen upgrade instance and a selected gun. The price comes from the instance's
        /// ItemId, and after the funds check the perk insertion is sent. The display shows the
        /// predicted balance, clamped at zero; for example, 500 GD with a price of 120 shows 380
        /// until UpgradeCallBack refreshes it.
        /// </summary>
        public void OnUpgrade()
        {
            if (string.IsNullOrEmpty(_selectedUpgrade) || selectedGunHandler == null)
            {
                return;
            }

            var upgradeItem = PlayFabInventoryCtrl.GetUpgrade(_selectedUpgrade);
            if (upgradeItem == null)
            {
                return;
            }
           
            int priceToUpgrade = PlayFabInventoryGunUpgrades.CalculatePrice(upgradeItem.ItemId);
            if (!CheckMoneyWithAlert((uint)priceToUpgrade))
            {
                return;
            }
            
            isUpgrading = true;
            _visualCtrl.ShowProgression(true);

            perksPanel.InsertPerk(_selectedGunClass, _selectedUpgrade, UpgradeCallBack);
            CurrencyDisplay.This.SetDetails(Mathf.Clamp(PlayFabUserInfoCtrl.GetCurrency("GD") - priceToUpgrade, 0, int.MaxValue), true);
        }

        /// <summary>
        /// Clears isUpgrading first, because the OnClickUpgrade calls below return early while it
        /// is set.
        /// </summary>
        private void UpgradeCallBack(bool result)
        {
            isUpgrading = false;

            RefreshCurrency();
            _visualCtrl.UpdateGunInstance();
            _visualCtrl.ShowProgression(false);

            DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.SetPerksTutorial, DynamicTutorialStepType.ClosePerkWindow);

            if (selectedGunHandler != null)
            {
                var upgradeItemInstance = PlayFabInventoryGunUpgrades.GetUpgrade(_selectedUpgrade);
                // A null result means the inserted instance was used up.
                if (upgradeItemInstance == null)
                {
                    // Each OnClickUpgrade call overwrites the selection, so the last button valid
                    // for this gun class keeps the highlight; _selectedUpgrade is then set to null
                    // so the description falls back to the hint.
                    foreach (var obj in upgradeBtns)
                    {
                        var handler = obj.GetComponent<GunUpgradeUIHandler>();
                        if (GunUpgradeUIHandler.UpgradeIsValidFor(handler.ItemId, _selectedGunClass))
                        {
                            OnClickUpgrade(obj);
                        }
                    }

                    _selectedUpgrade = null;

                    RefreshUpgradesDescription();

                    _visualCtrl.SetUpgrade(null, true);
                }
                else
                {
                    // The instance still exists, so the button of the same item is selected again
                    // to restore its free instance id and price.
                    foreach (var obj in upgradeBtns)
                    {
                        var handler = obj.GetComponent<GunUpgradeUIHandler>();
                        if (handler.ItemId == upgradeItemInstance.ItemId)
                        {
                            OnClickUpgrade(obj);
                        }   
                    }
                }

                // Raised only when a gun is still selected.
                OnAnyPerkInserted(result);
            }
            else
            {
                _visualCtrl.SetUpgrade(_selectedUpgrade, false);
            }
        }
        
        /// <summary>
        /// Stores the item id in PlayerPrefs, where HasNewUpgrade reads it. An empty id clears the
        /// flag without calling onNewUpgrade.
        /// </summary>
        public static void SetNewUpgrade(string itemId)
        {
            PlayerPrefs.SetString("newUpgradeItem", itemId);
            PlayerPrefs.Save();

            if (onNewUpgrade != null && !string.IsNullOrEmpty(itemId))
            {
                onNewUpgrade();
            }
        }

        public static bool HasNewUpgrade()
        {
            return PlayerPrefs.GetString("newUpgradeItem", string.Empty) != string.Empty;
        }

        public void OnSellUpgrade()
        {
            if (string.IsNullOrEmpty(_selectedUpgrade))
            {
                return;
            }
			var sellLabel = Localization.Get("craft_screen_confirm_sell_upgrade_label");
            // Progression is shown before the confirmation window and hidden again if the player
            // declines.
            _visualCtrl.ShowProgression(true);
            NotificationViewManager.ShowOldActionWindow(sellLabel,
					confirm =>
					{
						if (confirm)
						{
							SellUpgrade();
						}
						else
						{
							_visualCtrl.ShowProgression(false);
						}
					});
        }

        /// <summary>
        /// Sends the sale and, when purchase info is found, shows the balance predicted by adding
        /// the sale price in that info's currency. It does not check _selectedUpgrade itself;
        /// OnSellUpgrade does that.
        /// </summary>
        public void SellUpgrade()
        {
            isSelling = true;

            PlayFabPurchaseCtrl.SellItem(_selectedUpgrade, false, SellUpgradeCallBack);

            var purchaseInfo = PlayFabPurchaseCtrl.GetPurchaseInfo(PlayFabInventoryGunUpgrades.GetUpgrade(_selectedUpgrade));
            if(!purchaseInfo.IsEmpty)
                CurrencyDisplay.This.SetDetails(Mathf.Clamp(PlayFabUserInfoCtrl.GetCurrency(purchaseInfo.virtualCurrency) + (int)purchaseInfo.price, 0, int.MaxValue), true);
        }

        private void SellUpgradeCallBack(bool result)
        {
            isSelling = false;

            // On failure the real balance replaces the predicted one and progression is hidden.
            if (!result)
            {
                CurrencyDisplay.This.UpdateCurrency();
                _visualCtrl.ShowProgression(false);
                return;
            }

            // After a successful sale, the selection is cleared only when the sold instance is no
            // longer in the inventory.
            if (PlayFabInventoryGunUpgrades.GetUpgrade(_selectedUpgrade) == null)
            {
                _selectedUpgrade = EmptyUpgrade;
                RefreshUpgradesDescription();
                _visualCtrl.SetUpgrade(null, true);
                _visualCtrl.ShowProgression(false);
            }
        }

        /// <summary>
        /// isUpgrading stays set after the server replies and is cleared only by the request
        /// window's apply or cancel path, so gun and layer changes stay blocked while that window
        /// is open.
        /// </summary>
        public void OnCalibrate()
        {
            if (selectedGunHandler == null)
            {
                return;
            }
            
            if (!CheckMoneyWithAlert((uint)PlayFabInventoryGuns.GetCalibrationPrice()))
            {
                return;
            }
            
            isUpgrading = true;
            _visualCtrl.ShowProgression(true);

            PlayFabInventoryCtrl.CalibratetGun(_selectedGunClass, CalibrateGunCallBack);
            // The display shows the predicted balance (current GD minus the calibration price, not
            // below zero) until a later refresh.
            CurrencyDisplay.This.SetDetails(Mathf.Clamp(PlayFabUserInfoCtrl.GetCurrency("GD") - PlayFabInventoryGuns.GetCalibrationPrice(), 0, int.MaxValue), true);
            
            ShowCalibratingTutorials(false);
        }

        /// <summary>
        /// Opens the request window whatever the result, and passes the result on to
        /// OnAnyGunCalibrated listeners.
        /// </summary>
        private void CalibrateGunCallBack(bool result, InGameGunModel gun)
        {
            _visualCtrl.SetCalibratedGun(gun, false);

            requestWindow.Show = true;

            OnAnyGunCalibrated(result);
        }

        private void OnChooseApplyCalibration()
        {
            var instanceId = PlayFabInventoryGuns.GetGunInstanceId(_selectedGunClass);
            // With no instance id, the apply result handler runs at once with failure, so the flag
            // and visuals are still reset.
            if (string.IsNullOrEmpty(instanceId))
            {
                OnApplyCalibratedGun(false, new InGameGunModel());
                return;
            }

            PlayFabInventoryCtrl.ApplyCalibratetGun(instanceId, OnApplyCalibratedGun);
        }

        private void OnChooseCancelCalibration()
        {
            // Cleared before SelectGunById, because OnClickYourGun ignores clicks while
            // isUpgrading is set.
            isUpgrading = false;

            _visualCtrl.SetCalibratedGun(new InGameGunModel(), true);

            SelectGunById(_selectedGunClass, false);

            _visualCtrl.ShowProgression(false);
        }

        private void OnChooseRepeatCalibration()
        {
            // On insufficient funds this acts like cancel so isUpgrading is cleared; otherwise a
            // new calibration starts.
            if (!CheckMoneyWithAlert((uint)PlayFabInventoryGuns.GetCalibrationPrice()))
            {
                OnChooseCancelCalibration();
                return;
            }

            OnCalibrate();
        }

        /// <summary>
        /// Ignores result and craftedGun; it resets the flag, clears the shown calibration and
        /// reselects the gun to show its current state.
        /// </summary>
        private void OnApplyCalibratedGun(bool result, InGameGunModel craftedGun)
        {
            isUpgrading = false;

            _visualCtrl.SetCalibratedGun(new InGameGunModel(), true);
            SelectGunById(_selectedGunClass, false);

            _visualCtrl.ShowProgression(false);
        }

        public void ClickBack()
        {
            // Ends the perks tutorial and lets the controller pick the next suitable one before
            // the panel closes.
            DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.SetPerksTutorial);
            DynamicTutorialsController.Instance.RaiseSuitableTutorial();

            yourGunBtns.Clear();
            yourGuns.DestroyAllChilds();
            NewItemsCtrl.ClearNewGuns();
            
            ArmoryVisualButtonController.UpdateElementVisual();
            
            // Deactivating runs OnDisable, which destroys the buttons again, resets the state and
            // turns automatic currency updates back on.
            this.gameObject.SetActive(false);
        }
        #endregion

        #region Visual

        public void OnClickToggle()
        {
            switch (_state)
            {
                case State.UpgradePerk:
                    ShowCalibratingLayer();
                    break;

                case State.CalibrateGun:
                    ShowUpgradeLayer();
                    break;
            }
        }

        private void SelectGun(bool forceScrollToItem, string weapon = null)
        {
            // Priority order: an explicit weapon id, then the current gun if its button is
            // visible, then the first visible button.
            if (weapon != null)
            {
                SelectGunById(weapon, forceScrollToItem);
                return;
            }

            if (selectedGunHandler != null && selectedGunHandler.gameObject.activeSelf)
            {
                OnClickYourGun(selectedGunHandler.gameObject, forceScrollToItem);
                return;
            }

            // Falls back to the first visible child of the grid. Buttons hidden as another
            // character's unique gun are skipped. Nothing is selected when no button is visible.
            GameObject btn = null;
            foreach (Transform child in yourGuns.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    btn = child.gameObject;
                    break;
                }
            }
            if (btn == null)
            {
                return;
            }
            OnClickYourGun(btn, forceScrollToItem);
        }

        private void SelectGunButtonVisual(GameObject btn)
        {
            if (lastSelectedGun != null)
            {
                lastSelectedGun.Selection = false;
            }

            // The component may be missing; lastSelectedGun then becomes null and the next call
            // skips un-highlighting.
            var ctrl = btn.GetComponent<WeaponUIHandler>();
            if (ctrl != null)
            {
                ctrl.Selection = true;
            }
            lastSelectedGun = ctrl;
        }

        /// <summary>
        /// Passing null only removes the current highlight.
        /// </summary>
        private void SelectUpgradeButtonVisual(GameObject btn)
        {
            if (_lastSelectedUpgradeBtn != null)
            {
                var handler = _lastSelectedUpgradeBtn.GetComponent<UIHandler>();
                handler.Selection = false;
            }
            if (btn != null)
            {
                var handler = btn.GetComponent<UIHandler>();
                handler.Selection = true;
            }
            _lastSelectedUpgradeBtn = btn;
        }

        private void OnClickUpgrade(GameObject btn)
        {
            // Clicks are ignored while a sale or upgrade is pending.
            if (isSelling || isUpgrading)
            {
                return;
            }

            SelectUpgradeButtonVisual(btn);

            var handler = btn.GetComponent<GunUpgradeUIHandler>();
            _visualCtrl.ShowUpgradeDescription(handler);

            // Stores one free instance of the clicked item, which OnUpgrade and SellUpgrade later
            // act on.
            _selectedUpgrade = handler.GetFreeItemInstanceId();
            
            buyButton.SetActive(true);
            
            var perksTutorial = DynamicTutorialsController.Instance.GetTutorialByType(DynamicTutorialType.SetPerksTutorial);
            // The SetPerk step is raised unless the tutorial is already at ClosePerkWindow, so
            // that step is not replaced by SetPerk.
            if (perksTutorial?.StateInfo == null || perksTutorial.StateInfo.currentStepId != DynamicTutorialStepType.ClosePerkWindow.ToString())
                DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.SetPerksTutorial, DynamicTutorialStepType.SetPerk);

            // Re-applies the current gun without forcing a scroll, which filters upgrade buttons
            // for it and refreshes the labels.
            SelectGun(false);
            SetButtonsPrice();
            RefreshUpgradesDescription();
        }

        private void OnWeaponButtonClick(GameObject btn)
        {
            OnClickYourGun(btn);
        }

        private void OnClickYourGun(GameObject btn, bool forceScrollToItem = false)
        {
            if (isSelling || isUpgrading)
            {
                return;
            }

            // Stores the clicked gun. FilterAvailableUpgrades runs after that, since it checks
            // selectedGunHandler.
            selectedGunHandler = btn.GetComponent<WeaponUIHandler>();

            _selectedGunClass = selectedGunHandler.GunId;

            var model = PlayFabInventoryGuns.GetGunModelByPrototype(_selectedGunClass);
            
            FilterAvailableUpgrades(model);
            
            _visualCtrl.ShowGunInstance(model, false);

            gunRTCtrl.ShowGun(_selectedGunClass);

            SelectGunButtonVisual(btn);
            weaponsScroll.ScrollToGameObject(btn, forceScrollToItem);

            var unlockLevel = selectedGunHandler.GetUnlockLevel();
            // The requirement button shows when the gun's unlock level is above the player's
            // current level.
            _visualCtrl.ShowRequareButton(unlockLevel > PlayFabUserInfoCtrl.currentLevel, unlockLevel);

            // Only the price label of the active mode is updated; in State.None neither changes.
            if (_state == State.CalibrateGun)
            {
                calibratePriceLabel.text = "-" + PlayFabInventoryGuns.GetCalibrationPrice();
            }
            else if (_state == State.UpgradePerk)
            {
                SetButtonsPrice();
                RefreshUpgradesDescription();
            }
        }

        private void SelectGunById(string gunClass, bool forceScrollToItem)
        {
            if (string.IsNullOrEmpty(gunClass))
            {
                return;
            }

            // Clicks every button with a matching GunId, so with duplicates the last match ends
            // selected; null entries, which include destroyed objects, are skipped.
            foreach (GameObject girl in yourGunBtns)
            {
                if (girl == null)
                {
                    continue;
                }

                var girlUI = girl.GetComponent<WeaponUIHandler>();

                if (girlUI.GunId == gunClass)
                {
                    OnClickYourGun(girl, forceScrollToItem);
                }
            }
        }

        /// <summary>
        /// Updates the price and the upgrade visual only when the chosen instance is found in the
        /// inventory; otherwise both are left as they were.
        /// </summary>
        private void SetButtonsPrice()
        {
            var gunUpgrade = PlayFabInventoryCtrl.GetUpgrade(_selectedUpgrade);
            if (gunUpgrade != null)
            {
                if (selectedGunHandler != null)
                {
                    upgradePriceLabel.text = PlayFabInventoryGunUpgrades.CalculatePrice(gunUpgrade.ItemId).ToString();
                }

                _visualCtrl.SetUpgrade(gunUpgrade.ItemId, false);
            }
        }

        /// <summary>
        /// Returns the button holding the given instance id, or null for an empty id or no match.
        /// </summary>
        private GunUpgradeUIHandler GetUpgradeById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            foreach (var u in upgradeBtns)
            {
                var upgradeUI = u.GetComponent<GunUpgradeUIHandler>();
                if (upgradeUI.ContainsItemInstanceId(id))
                {
                    return upgradeUI;
                }
            }
            return null;
        }
        #endregion

        #region Tutorial

        private void ShowCalibratingTutorials(bool show)
        {
        }

        private void ShowPerksTutorials(bool active)
        {
        }

        #endregion


        /// <summary>
        /// Returns false when the balance in currencyId is below price. During any tutorial state
        /// no window is shown. For "MO", the window gets the shortfall, so a price of 300 with a
        /// balance of 120 reports 180. For "GD", a localized info window is shown. Other currencies
        /// fail with no window.
        /// </summary>
        private bool CheckMoneyWithAlert(uint price, string currencyId = "GD", bool showAlert = true)
        {
            if (PlayFabUserInfoCtrl.GetCurrency(currencyId) < price)
            {
                if (GameState.AnyTutorialState())
                    return false;
                
                if(currencyId == "MO")
                    NotificationViewManager.ShowInsufficientFundsWindow((int)(price - PlayFabUserInfoCtrl.GetCurrency(currencyId)), InsufficientFundsWindowType.Money);
                else if(currencyId == "GD")
                {
					var label = Localization.Get("shop_screen_not_enough_bills");
					NotificationViewManager.ShowOldInfoWindow(label);
                }

                return false;
            }

            return true;
        }
    }
}
