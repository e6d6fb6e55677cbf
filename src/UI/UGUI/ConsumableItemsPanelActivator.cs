/*
 * Mirrors the stored consumable loadout on a second set of slots and opens ConsumableItemsPanel on
 * the clicked slot. The slot buttons come from ConsumableItemsPanel.Selector. If that selector
 * does not exist yet, filling is deferred through the static OnNeedUpdateSlots hook, which the
 * panel invokes from its Awake. After each fill, a slot shows a warning when its item is not in
 * the consumable inventory while some owned item sits in no slot.
 */
#define TUTORIAL
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;
using Tutorial.DynamicTutorial;
using SolleTia.BackEnd.Inventory;
using SolleTia;

namespace UI.UGUI
{
    public class ConsumableItemsPanelActivator : MonoBehaviour, EquipmentSlot.IEquipmentSlotObserver
    {
        [SerializeField]
        private List<EquipmentSlot> matchPanelslots = new();

        [SerializeField]
        private List<GameObject> slotWarnings = new();

        public EquipmentSlot.OnClickSlot OnClickSlot
        {
            get;
            set;
        }

        /// <summary>
        /// A static hook whose subscribers run when a ConsumableItemsPanel wakes.
        /// </summary>
        public static System.Action OnNeedUpdateSlots = null;

        private void UpdateSlots()
        {
            // Unsubscribes first, so each deferral fills the slots exactly once.
            OnNeedUpdateSlots -= UpdateSlots;
            UpdateEquipment();
        }

        private void FillSlotsFromEquipment()
        {
            if (!ConsumableItemsPanel.Selector)
            {
                // With no selector yet, the fill is retried once the panel wakes; the warnings are
                // not updated in this case.
                OnNeedUpdateSlots += UpdateSlots;
                return;
            }
                
            for (var i = 0; i < this.matchPanelslots.Count; i++)
            {
                // Slots beyond the stored list are cleared, as in ConsumableItemsPanel.
                if (EquipmentManager.ConsumableItems.Length <= i)
                {
                    matchPanelslots[i].Clear();
                    continue;
                }

                var id = EquipmentManager.ConsumableItems[i];

                var button = ConsumableItemsPanel.Selector.GetButton(id);

                matchPanelslots[i].AssignSlot(button);
            }

            UpdateWarnings();
        }

        public void ShowWindow_1()
        {
            // Both buttons do nothing while TutorialManager reports a tutorial in progress; slot
            // clicks do not check this.
            if (TutorialManager.IsTutorialInProgress())
            {
                return;
            }
            ShowWindow();
        }

        public void ShowWindow_2()
        {
            if (TutorialManager.IsTutorialInProgress())
            {
                return;
            }
            ShowWindow(1);
        }

        protected void ShowWindow(int index = 0)
        {
            ConsumableItemsPanel.ShowWindow(index);
        }

        private void UpdateEquipment()
        {
            FillSlotsFromEquipment();
        }

        private void InitSlots()
        {
            foreach (var slot in this.matchPanelslots)
            {
                slot.Observer = this;
            }

            OnClickSlot = OnClickSlotImpl;
        }

        private void OnClickSlotImpl(EquipmentSlot slot)
        {
            if (matchPanelslots.Contains(slot))
            {
                ShowWindow(matchPanelslots.IndexOf(slot));
            }
        }

        private void UpdateWarnings()
        {
            bool hasBetterConsumable = HasItemNotInSlots();

            for (int i = 0; i < matchPanelslots.Count; i++)
            {
                // Example: a slot holds A, the inventory lacks A and owns C, which no slot holds,
                // so the warning is on; if every owned item is already slotted, no warning shows.
                bool showWarning = false;
                string id = matchPanelslots[i].Id;
                if (!PlayFabInventoryConsumableItems.HasItem(id))
                {
                    if (hasBetterConsumable)
                    {
                        showWarning = true;
                    }
                }

                // slotWarnings may be shorter than matchPanelslots; slots without a warning object
                // are skipped.
                if (slotWarnings.Count > i)
                {
                    slotWarnings[i].SetActive(showWarning);
                }
            }
        }

        private bool HasItemNotInSlots()
        {
            var items = PlayFabInventoryConsumableItems.Items;
            // Null entries are skipped; the method returns true at the first item whose ItemId
            // matches no slot id.
            foreach (var item in items)
            {
                if (item == null)
                {
                    continue;
                }

                bool notInSlot = true;

                foreach (var slot in matchPanelslots)
                {
                    if (item.ItemId == slot.Id)
                    {
                        notInSlot = false;
                    }
                }

                if (notInSlot)
                {
                    return true;
                }
            }

            return false;
        }

        private void Awake()
        {
            InitSlots();

            PlayFabEquipmentCtrl.onUpdateEquipment += UpdateEquipment;
            // Character switches use the same refill as equipment updates.
            PlayFabEquipmentCtrl.OnUpdateCharacter += UpdateEquipment;
        }

        private void OnDestroy()
        {
            PlayFabEquipmentCtrl.onUpdateEquipment -= UpdateEquipment;
            PlayFabEquipmentCtrl.OnUpdateCharacter -= UpdateEquipment;
        }

        private void OnEnable()
        {
            UpdateEquipment();
        }
    }
}
