/*
 * Keeps the consumable loadout slots in step with EquipmentManager and drives a selector window
 * that replaces the item in the chosen slot. Awake fills the selector with consumable buttons,
 * hooks slot clicks and selector picks, subscribes to equipment updates and signals
 * ConsumableItemsPanelActivator. Opening the window marks one slot as selected. A pick either
 * moves the selection to a slot that already holds that id or assigns the button to the selected
 * slot, and closing saves the compacted slot ids as the new equipment. Tutorial steps for changing
 * consumables are raised along the way.
 */
#define TUTORIAL
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;
using Tutorial.DynamicTutorial;
using SolleTia.BackEnd.Inventory;

namespace UI.UGUI
{
    /// <summary>
    /// Панель расходуемых предметов.
    /// </summary>
    public class ConsumableItemsPanel : MonoBehaviour, EquipmentSlot.IEquipmentSlotObserver
    {
        /// <summary>
        /// The most recently awakened instance, cleared in OnDestroy only while it is still this
        /// one; Selector returns null and the static ShowWindow does nothing while it is unset.
        /// </summary>
        private static ConsumableItemsPanel This = null;

        [SerializeField]
        private EquipmentSelector selector = null;

        private EquipmentSlot _selectedSlot = null;

        [SerializeField]
        private List<EquipmentSlot> slots = new();

        /// <summary>
        /// Parallel to slots: slotSelections[i] is the highlight object for slots[i], and the
        /// selectedSlot setter toggles it.
        /// </summary>
        [SerializeField]
        private List<GameObject> slotSelections = new();

        public static EquipmentSelector Selector
        {
            get
            {
                return This ? This.selector : null;
            }
        }

        private void Fill()
        {
            selector.Init(GameButtonPrefabs.ConsumableItemButtons);
        }

        private void FillSlotsFromEquipment()
        {
            for (var i = 0; i < this.slots.Count; i++)
            {
                // Stored equipment may hold fewer items than there are slots; the extra slots are
                // emptied, so no item stays behind from before.
                if (EquipmentManager.ConsumableItems.Length <= i)
                {
                    slots[i].Clear();
                    continue;
                }

                var id = EquipmentManager.ConsumableItems[i];

                slots[i].AssignSlot(selector.GetButton(id));
            }
        }

        /// <summary>
        /// The static entry point used by ConsumableItemsPanelActivator; index is a position in
        /// slots.
        /// </summary>
        public static void ShowWindow(int index = 0)
        {
            if (This)
            {
                This.ShowWindowImpl(index);
            }
        }

        public void ShowWindow_1()
        {
            ShowWindowImpl();
        }

        public void ShowWindow_2()
        {
            ShowWindowImpl(1);
        }

        protected void ShowWindowImpl(int index = 0)
        {
            DynamicTutorialsController.Instance.StopAllTutorials();

            DynamicTutorial tutorial = DynamicTutorialsController.Instance.GetTutorialByType(DynamicTutorialType.ChangeConsumableTutorial);
            // When the change-consumable tutorial is waiting on SelectAnyConsumable, that step is
            // raised again; in every other state, opening the window raises SwitchConsumable.
            if(tutorial != null && tutorial.StateInfo != null &&
                tutorial.StateInfo.currentStepId == DynamicTutorialStepType.SelectAnyConsumable.ToString())
            {
                DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.ChangeConsumableTutorial, DynamicTutorialStepType.SelectAnyConsumable);
            }
            else
            {
                DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.ChangeConsumableTutorial, DynamicTutorialStepType.SwitchConsumable);
            }

            IsShowed = true;
            // The list indexer throws for an index outside slots, so callers must pass a valid
            // position.
            this.selectedSlot = slots[index];
            // Only the grid selector gets the slot's current item as its new selection.
            if (this.selectedSlot != null && selector is EquipmentSelectorGrid)
            {
                ((EquipmentSelectorGrid)selector).SetNewSelection(this.selectedSlot.Id);
            }
        }

        public void HideWindow()
        {
            IsShowed = false;
            // Saving happens before the selection is cleared, while the slots still hold the
            // user's picks.
            SaveEquip();
            this.selectedSlot = null;

            DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.ChangeConsumableTutorial);
            // The consumable tutorial is finished on every close, then whichever tutorial fits
            // next is raised.
            DynamicTutorialsController.Instance.RaiseSuitableTutorial();
        }

        void SaveEquip()
        {
            // Every field except the consumables is copied from EquipmentManager, so only the slot
            // contents change.
            var equipment = new Equipment(
                EquipmentManager.SelectedCharacterId,
                EquipmentManager.SelectedMapId,
                EquipmentManager.Towers,
                EquipmentManager.Abilities,
                EquipmentManager.Guns,
                EquipmentManager.Reinforcement,
                EquipmentManager.Talents,
				EquipmentManager.TalentsLevels,
                GetSelectedConsumableItems(),
                EquipmentManager.Clothes
            );

            EquipmentManager.SetNewEquipments(equipment);
            EquipmentManager.Save();
        }

        /// <summary>
        /// Empty slots are skipped, so the array is compacted: slots [empty, B] save as [B], and
        /// the next FillSlotsFromEquipment puts B into slot 0.
        /// </summary>
        public string[] GetSelectedConsumableItems()
        {
            var ids = new List<string>();
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i].Filled)
                {
                    ids.Add(slots[i].Id);
                }
            }

            return ids.ToArray();
        }

        private void InitSlots()
        {
            foreach (var slot in slots)
            {
                slot.Observer = this;
            }

            foreach (var slotSelection in slotSelections)
            {
                slotSelection.SetActive(false);
            }

            // Slots report their clicks through this observer delegate.
            OnClickSlot = OnClickAtSlot;
        }

        EquipmentSlot lastSlot;

        /// <summary>
        /// Set to the click time plus 0.2 s; OnNewSelection skips the PressBackOnConsumables step
        /// for picks made before that moment.
        /// </summary>
        float lastClickSlotTime = 0f;
        /// <summary>
        /// Static and only ever set to true, so the first selection after load never raises the
        /// PressBackOnConsumables step.
        /// </summary>
        static bool suckAss = false;
        private void OnClickAtSlot(EquipmentSlot slot)
        {
            lastSlot = slot;
            lastClickSlotTime = Time.time + 0.2f;
            if (slots.Contains(slot))
            {
                // A clicked slot that is not in this panel's list does not open the window, but
                // the tutorial step is still raised.
                ShowWindowImpl(slots.IndexOf(slot));
            }

            DynamicTutorialsController.Instance.StopAllTutorials();
            DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(
                DynamicTutorialType.ChangeConsumableTutorial, DynamicTutorialStepType.SelectAnyConsumable);
        }

        private EquipmentSlot selectedSlot
        {
            get
            {
                return this._selectedSlot;
            }

            set
            {
                // Setting the same slot again leaves the highlights untouched.
                if (this._selectedSlot == value)
                {
                    return;
                }

                if (this._selectedSlot != null)
                {
                    // The old slot's highlight is turned off before the new one is turned on, so
                    // at most one highlight is active.
                    this.slotSelections[this.slots.IndexOf(this._selectedSlot)].SetActive(false);
                    this._selectedSlot.Selection = false;
                }

                this._selectedSlot = value;

                if (this._selectedSlot != null)
                {
                    this.slotSelections[this.slots.IndexOf(this._selectedSlot)].SetActive(true);
                    this._selectedSlot.Selection = true;
                }
            }
        }

        private void OnNewSelection(string id)
        {
            // Example: a slot clicked at t = 10.0 sets the limit to 10.2; a pick at 10.1 raises
            // nothing, while a pick at 10.5 raises PressBackOnConsumables.
            if (suckAss && Time.time > lastClickSlotTime)
            {
                DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(
                    DynamicTutorialType.ChangeConsumableTutorial, DynamicTutorialStepType.PressBackOnConsumables);
            }

            suckAss = true;

            foreach(var slot in this.slots)
            {
                // An id already in a slot only moves the selection there, so one consumable never
                // lands in two slots; the pick is assigned only when no slot holds it.
                if (slot.Id == id)
                {
                    this.selectedSlot = slot;
                    return;
                }
            }

            var button = selector.GetButton(id);
            selectedSlot.AssignSlot(button);
        }

        private void OnUpdateEquipment()
        {
            FillSlotsFromEquipment();
        }

        /// <summary>
        /// After a character switch the slots are refilled and, if a slot was selected, the window
        /// is reopened on it to refresh the selection and the tutorial step.
        /// </summary>
        private void OnUpdateCharacter()
        {
            FillSlotsFromEquipment();

            if (this.selectedSlot != null)
            {
                var index = this.slots.IndexOf(this.selectedSlot);
                if (index >= 0)
                {
                    ShowWindowImpl(index);
                }
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            This = this;

            // Fill must come before any slot filling, because slots take their buttons from the
            // selector by id.
            Fill();
            InitSlots();

            selector.OnNewSelection += OnNewSelection;

            PlayFabEquipmentCtrl.onUpdateEquipment += OnUpdateEquipment;
            PlayFabEquipmentCtrl.OnUpdateCharacter += OnUpdateCharacter;

            // This is already set, so an activator that deferred its fill because Selector was
            // null can fill now.
            ConsumableItemsPanelActivator.OnNeedUpdateSlots?.Invoke();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            PlayFabEquipmentCtrl.onUpdateEquipment -= OnUpdateEquipment;
            PlayFabEquipmentCtrl.OnUpdateCharacter -= OnUpdateCharacter;

            if (This == this)
            {
                This = null;
            }
        }

        [UsedImplicitly]
        void OnEnable()
        {
            // Runs after Awake on the first enable and again on each re-enable, so the slots match
            // the stored equipment.
            OnUpdateEquipment();
        }

        public EquipmentSlot.OnClickSlot OnClickSlot
        {
            get;
            set;
        }

        private bool IsShowed
        {
            get
            {
                // The window counts as shown exactly when the selector's GameObject is active.
                return selector.gameObject.activeSelf;
            }

            set
            {
                selector.gameObject.SetActive(value);
            }
        }
    }
}
