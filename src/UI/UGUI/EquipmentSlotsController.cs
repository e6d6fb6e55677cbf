/*
 * Holds the pre-match loadout as three slot lists (maps, abilities, common) that store picked item
 * ids, with a static instance through which other code checks picks and clears or refills slots.
 * Items enter through AddToSlot, which checks tutorial rules, ownership of purchasable items,
 * uniqueness for the selected character and unlock state. It then picks a slot list (unique slots
 * or non-forbidden ones) and a slot (the one holding the replaced id, else the first empty one).
 * Assigning an item and most clears then call UpdateCrosses so the animator redraws. Awake makes
 * the controller observer of every slot and subscribes to premium, read-only data and upgrade
 * events, which OnDestroy removes; the GetSelected methods turn filled slots back into id arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using UI.UGUI.HUD;
using UnityEngine;

namespace UI.UGUI
{
    public class EquipmentSlotsController : MonoBehaviour, EquipmentSlot.IEquipmentSlotObserver
    {
        private const int TUTORIAL_REINFORCEMENTS_AND_TOWERS_SLOTS_NEED = 3;

        /// <summary>
        /// Set in Awake; the static Clear and Fill helpers use it without a null check, so they
        /// need a controller to have awakened first.
        /// </summary>
        public static EquipmentSlotsController instance;

        /// <summary>
        /// Classifies ids (ability, weapon, tower, reinforcement, common, unique weapon) and
        /// supplies the selector button for an id; the AddToSlots overloads call its Init while
        /// selectEquipmentInited is false.
        /// </summary>
        public SelectEquipment selectEquipment;
        public EquipmentAnimator equipmentAnimator;
        public CharacterEquipmentPanel characterEquipmentPanel;
        public TemporaryWarning fullSlotsWarning;
        public TemporaryWarning alreadySelectedWarning;

        /// <summary>
        /// GetSelectedMap reads element 0, so this list needs at least one slot when that method is
        /// called.
        /// </summary>
        public List<EquipmentSlot> mapsSlots = new List<EquipmentSlot>();
        public List<EquipmentSlot> abilitySlots = new List<EquipmentSlot>();
        /// <summary>
        /// Shared by weapons, reinforcements and towers; the GetSelected methods split them again
        /// by asking selectEquipment.
        /// </summary>
        public List<EquipmentSlot> commonSlots = new List<EquipmentSlot>();

        public bool selectEquipmentInited = false;

        /// <summary>
        /// Returns false instead of throwing when no controller exists.
        /// </summary>
        public static bool IsPicked(string id)
        {
            if (instance == null)
                return false;

            return instance.IsPickedImpl(id);
        }

        #region UnityMethods
        public EquipmentSlot.OnClickSlot OnClickSlot { get; set; }

        [UsedImplicitly]
        private void Awake()
        {
            // A later Awake on another controller replaces this reference.
            instance = this;

            InitSlots();

            // Both premium changes and read-only data updates redraw the common slots; these
            // static events are unsubscribed in OnDestroy.
            PlayFabPremiumCtrl.onChange += OnPremiumChange;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnPremiumChange;
            // Called once directly so the common slots are drawn with the current premium state
            // before any event fires.
            OnPremiumChange();
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded += OnItemUpgraded;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded -= OnItemUpgraded;
            PlayFabPremiumCtrl.onChange -= OnPremiumChange;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnPremiumChange;
        }

        /// <summary>
        /// Only common slots are redrawn; map and ability slots keep their drawing.
        /// </summary>
        private void OnPremiumChange()
        {
            foreach (var slot in commonSlots)
                slot.DrawElement();
        }

        #endregion

        #region Logic

        /// <summary>
        /// Clears every ability slot that is not forbidden, then redraws crosses.
        /// </summary>
        public static void ClearNotUniqueAbilities()
        {
            instance.ClearSlots(instance.abilitySlots
                .Where(slot => !slot.IsSlotForbidden).ToList());

            instance.UpdateCrosses();
        }

        /// <summary>
        /// With clearAll, every non-forbidden common slot is emptied; otherwise slots are cleared
        /// only until at least three free ones exist, where possible. Example: [weapon, weapon,
        /// tower, empty] has one free slot; the first pass stops at the weapon in slot 0, the
        /// second clears slots 0 to 2 and stops at the empty slot 3.
        /// </summary>
        public static void ClearNotUniqueCommon(bool clearAll)
        {
            if (clearAll)
            {
                MathHelper.ForEach(instance.commonSlots
                    .Where(slot => !slot.IsSlotForbidden),
                    slot => slot.Clear());
                instance.UpdateCrosses();

                return;
            }
            
            if (instance.commonSlots.Count(slot => !slot.IsSlotForbidden && !slot.Filled) >= 3)
                return;
            
            // First pass walks from the front and clears until it meets a forbidden slot or a
            // filled weapon slot, so leading non-weapon items go first.
            foreach (var slot in instance.commonSlots)
            {
                if (slot.IsSlotForbidden)
                    break;

                if (slot.Filled && instance.selectEquipment.IsWeapon(slot.Id))
                    break;

                slot.Clear();
            }

            var leftSlots = instance.commonSlots.Count(slot => !slot.IsSlotForbidden && !slot.Filled);
            if (leftSlots < 3)
            {
                // Second pass clears filled slots from the front and stops at the first forbidden
                // or empty one.
                foreach (var slot in instance.commonSlots)
                {
                    if (slot.IsSlotForbidden || !slot.Filled)
                        break;

                    slot.Clear();
                }
            }
            
            instance.UpdateCrosses();
        }

        public static void FillUniqueAbilities()
        {
            instance.AddUniqueAbilitiesToSlots();
        }

        public static void FillUniqueCommon()
        {
            instance.AddUniqueCommonToSlots();
        }

        /// <summary>
        /// Counts every filled common slot whose id is not a unique weapon, so reinforcements and
        /// towers are counted too.
        /// </summary>
        public int GeneralWeaponsCount()
        {
            Func<EquipmentSlot, bool> predicate = slot =>
                slot.Filled && !selectEquipment.IsUniqueWeapon(slot.Id);
            
            return commonSlots.Count(predicate);
        }

        public int UniqueWeaponsCount()
        {
            Func<EquipmentSlot, bool> predicate = slot =>
                slot.Filled && selectEquipment.IsUniqueWeapon(slot.Id);
            
            return commonSlots.Count(predicate);
        }

        public string GetSelectedMap()
        {
            // Throws if mapsSlots is empty.
            return mapsSlots[0].Id;
        }

        public string[] GetSelectedAbilities()
        {
            var abilities = new List<string>();
            for (int i = 0; i < abilitySlots.Count; i++)
                if (abilitySlots[i].Filled &&
                    selectEquipment.IsAbility(abilitySlots[i].Id))
                    abilities.Add(abilitySlots[i].Id);
            return abilities.ToArray();
        }

        /// <summary>
        /// Returns inventory instance ids, not item ids; a weapon whose instance id is null or
        /// empty is left out.
        /// </summary>
        public string[] GetSelectedWeapons()
        {
            var weapons = new List<string>();
            for (int i = 0; i < commonSlots.Count; i++)
            {
                if (commonSlots[i].Filled &&
                    selectEquipment.IsWeapon(commonSlots[i].Id))
                {
                    var weaponInstanceId = SolleTia.BackEnd.Inventory.PlayFabInventoryGuns.GetGunInstanceId(commonSlots[i].Id);
                    if (!string.IsNullOrEmpty(weaponInstanceId))
                    {
                        weapons.Add(weaponInstanceId);
                    }
                }
            }
            return weapons.ToArray();
        }

        public string[] GetSelectedReinforcement()
        {
            var reinforcements = new List<string>();
            for (int i = 0; i < commonSlots.Count; i++)
                if (commonSlots[i].Filled &&
                    selectEquipment.IsReinforcement(commonSlots[i].Id))
                    reinforcements.Add(commonSlots[i].Id);
            return reinforcements.ToArray();
        }

        public string[] GetSelectedTowers()
        {
            var towers = new List<string>();
            for (int i = 0; i < commonSlots.Count; i++)
                if (commonSlots[i].Filled &&
                    selectEquipment.IsTower(commonSlots[i].Id))
                    towers.Add(commonSlots[i].Id);
            return towers.ToArray();
        }
        
        /// <summary>
        /// Makes each slot report back through the IEquipmentSlotObserver interface.
        /// </summary>
        private void InitSlots()
        {
            foreach (var slot in mapsSlots)
                slot.Observer = this;
            foreach (var slot in abilitySlots)
                slot.Observer = this;
            foreach (var slot in commonSlots)
                slot.Observer = this;
        }

        private bool IsPickedImpl(string id)
        {
            // A null or empty id is never treated as picked.
            if (string.IsNullOrEmpty(id))
                return false;

            foreach (var slot in mapsSlots)
                if (slot.Id == id)
                    return true;

            foreach (var slot in abilitySlots)
                if (slot.Id == id)
                    return true;

            foreach (var slot in commonSlots)
                if (slot.Id == id)
                    return true;

            return false;
        }

        /// <summary>
        /// Compares against the button copies in ability and common slots only; a null or destroyed
        /// GameObject gives false through Unity's bool conversion.
        /// </summary>
        public bool IsSlotsBtn(GameObject btn)
        {
            if (!btn)
                return false;

            foreach (var slot in abilitySlots)
                if (slot.buttonCopy == btn)
                    return true;

            foreach (var slot in commonSlots)
                if (slot.buttonCopy == btn)
                    return true;

            return false;
        }

        /// <summary>
        /// Adds each id with no premium dialog; the return value of AddToSlot is ignored, so one
        /// failed id does not stop the rest.
        /// </summary>
        public void AddToSlots(string[] pick)
        {
            if (!selectEquipmentInited)
            {
                selectEquipment.Init();
            }

            foreach (var id in pick)
                AddToSlot(id, false);
        }
        
        public void AddToSlots(string id, bool showPremiumDialog)
        {
            if (!selectEquipmentInited)
            {
                selectEquipment.Init();
            }

            AddToSlot(id, showPremiumDialog);
        }

        /// <summary>
        /// Abilities are filled before guns.
        /// </summary>
        public void FillUniqueSlots()
        {
            AddUniqueAbilitiesToSlots();
            AddUniqueCommonToSlots();
        }

        private void AddUniqueAbilitiesToSlots()
        {
            var abilities = UniqueItemsManager.UniqueAbilities(EquipmentManager.SelectedCharacterId);
            AddToSlots(abilities);
        }
        
        private void AddUniqueCommonToSlots()
        {
            var guns = UniqueItemsManager.UniqueGuns(EquipmentManager.SelectedCharacterId);
            AddToSlots(guns);
        }

        /// <summary>
        /// Returns true only when a slot was assigned. A non-empty previusItemId makes the new item
        /// replace the slot that holds that id. Without a selector button both flags keep their
        /// defaults, so the unlock check passes.
        /// </summary>
        public bool AddToSlot(string newItemId, bool showPremiumDialog, string previusItemId = "")
        {
            if (!CheckFullTutorialEquip(newItemId, previusItemId))
                return false;

            if (!IsAvailableBuyableItem(newItemId))
                return false;

            var isUnlockedForEquip = true;
            var isUnique = false;

            var btnPrefab = selectEquipment.GetSelectorButton(newItemId);

            if (btnPrefab != null)
            {
                isUnique = CheckUniqueItem(btnPrefab, newItemId);

                var uiHandler = btnPrefab.GetComponent<UIHandler>();
                if (uiHandler != null)
                    isUnlockedForEquip = uiHandler.IsUnlockedForEquip();
            }

            // Unique items skip the unlock check and may be equipped even when their handler
            // reports them locked.
            if (!isUnique && !isUnlockedForEquip)
                return false;
            
            if (string.IsNullOrEmpty(newItemId))
                return false;

            // Goes through the static instance, not this object; an id already in any slot shows a
            // warning and is not added twice.
            if (IsPicked(newItemId))
            {
                alreadySelectedWarning.Show();
                return false;
            }

            // Unique items go only to slots flagged IsUniqueSlot, others to non-forbidden slots;
            // null means the id is neither ability nor common.
            var currentSlots = isUnique ? FindUniqueSlots(newItemId) : FindCommonSlots(newItemId);
            if (currentSlots == null)
                return false;

            return TryAddItemToSlots(currentSlots, newItemId, showPremiumDialog, previusItemId);
        }

        /// <summary>
        /// Ids that are not purchasable pass; purchasable ones pass only when the player owns them.
        /// </summary>
        private bool IsAvailableBuyableItem(string itemId)
        {
            if (PurchasableItemsManager.IsPurchasableItem(itemId))
                return PurchasableItemsManager.PlayerHasItem(itemId);

            return true;
        }

        /// <summary>
        /// For weapons the uniqueness check uses the handler's GunId instead of the given id.
        /// </summary>
        private bool CheckUniqueItem(GameObject btnPrefab, string newItemId)
        {
            var itemId = newItemId;

            var weaponHandler = btnPrefab?.GetComponent<WeaponUIHandler>();
            if (weaponHandler != null)
                itemId = weaponHandler.GunId;

            return UniqueItemsManager.IsUniqueItemForCurrentCharacter(itemId);
        }

        /// <summary>
        /// With a previous id, only the slot holding it is used, with no fallback to an empty slot;
        /// otherwise the first unfilled slot in list order is taken.
        /// </summary>
        private bool TryAddItemToSlots(List<EquipmentSlot> slots, string newItemId, bool showPremiumDialog, string previusItemId = null)
        {
            EquipmentSlot slot = null;

            if (!string.IsNullOrEmpty(previusItemId))
            {
                foreach (var item in slots)
                {
                    if (item.Id == previusItemId)
                    {
                        slot = item;
                        break;
                    }
                }

                if (slot == null)
                    return false;
            }

            if (slot == null)
            {
                foreach (var item in slots)
                {
                    if (slot == null && !item.Filled)
                    {
                        slot = item;
                    }
                }
            }

            // No slot found: the full warning shows, and the premium window opens only for a
            // player without premium when the caller asked for it and the item is common.
            if (slot == null)
            {
                fullSlotsWarning.Show();

                if (!PlayFabPremiumCtrl.UserHasPremium() && showPremiumDialog && selectEquipment.IsCommon(newItemId))
                    NotificationViewManager.ShowPremiumWarningWindowForSlots();

                return false;
            }

            // The selector button is fetched again here and assigned to the slot.
            slot.AssignSlot(selectEquipment.GetSelectorButton(newItemId));
            UpdateCrosses();

            return true;
        }

        public void ClearSlot(EquipmentSlot slot) 
        {
            slot.Clear();
            UpdateCrosses();
        }

        #endregion

        #region Units

        /// <summary>
        /// Each true flag among maps, abilities and common empties that list; unlike ClearSlot it
        /// does not call UpdateCrosses.
        /// </summary>
        public void ClearSlots(
            bool maps = true,
            bool charactters = true,
            bool consumable = true,
            bool abilities = true,
            bool common = true
        )
        {
            if (maps) ClearSlots(mapsSlots);
            if (abilities) ClearSlots(abilitySlots);
            if (common) ClearSlots(commonSlots);
        }


        private void ClearSlots(List<EquipmentSlot> list)
        {
            foreach (var slot in list)
                slot.Clear();
        }

        #endregion

        #region Helper

        /// <summary>
        /// Applies only in the tutorial menu when replacing an item. Common items may replace only
        /// one of the same category, so swapping a tower for a weapon returns false and AddToSlot
        /// stops.
        /// </summary>
        private bool CheckFullTutorialEquip(string newItemId, string previusItemId)
        {
            if (GameState.activeState == GameState.State.Tutorial_Menu
                && !String.IsNullOrEmpty(previusItemId))
            {
                var newItemSlot = FindCommonSlots(newItemId);
                // Only items that FindCommonSlots places in the common slots are checked.
                if (newItemSlot == null || selectEquipment.IsAbility(newItemId))
                    return true;

                var isTowerEquipment = selectEquipment.IsTower(newItemId)
                                       && selectEquipment.IsTower(previusItemId);
                var isWeaponEquipment = selectEquipment.IsWeapon(newItemId)
                                        && selectEquipment.IsWeapon(previusItemId);
                var isReinforcementEquipment = selectEquipment.IsReinforcement(newItemId)
                                               && selectEquipment.IsReinforcement(previusItemId);

                if (!isTowerEquipment && !isWeaponEquipment && !isReinforcementEquipment)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Each call builds a new filtered list, so callers may not keep it in sync with the slots.
        /// </summary>
        private List<EquipmentSlot> FindUniqueSlots(string id)
        {
            if (selectEquipment.IsAbility(id))
                return abilitySlots.Where(slot => slot.IsUniqueSlot).ToList();

            if (selectEquipment.IsCommon(id))
                return commonSlots.Where(slot => slot.IsUniqueSlot).ToList();

            return null;
        }

        private List<EquipmentSlot> FindCommonSlots(string id)
        {
            if (selectEquipment.IsAbility(id))
                return abilitySlots.Where(slot => !slot.IsSlotForbidden).ToList();

            if (selectEquipment.IsCommon(id))
                return commonSlots.Where(slot => !slot.IsSlotForbidden).ToList();

            return null;
        }

        #endregion
        
        private void UpdateCrosses()
        {
            equipmentAnimator.UpdateCrosses();
        }
        
        /// <summary>
        /// Refreshes upgrade data for every filled weapon slot whose button copy has the upgraded
        /// GunId, not just the first match.
        /// </summary>
        private void OnItemUpgraded(string itemId)
        {
            for (int i = 0; i < commonSlots.Count; i++)
            {
                if (commonSlots[i].Filled &&
                    selectEquipment.IsWeapon(commonSlots[i].Id))
                {
                    var weaponUiHandler = commonSlots[i].buttonCopy?.GetComponent<WeaponUIHandler>();
                    if (weaponUiHandler?.GunId != itemId)
                        continue;
                    
                    weaponUiHandler?.UpdateUpgradableItem();
                    weaponUiHandler?.Refresh();
                }
            }
        }


        /// <summary>
        /// Players with premium get no window.
        /// </summary>
        public void OnClickPremium()
        {
            if (!PlayFabPremiumCtrl.UserHasPremium())
                NotificationViewManager.ShowPremiumWarningWindowForSlots();
        }
    }
}
