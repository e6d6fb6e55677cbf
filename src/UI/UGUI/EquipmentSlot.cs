using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.UGUI
{
    /// <summary>
    /// One loadout slot. It shows a copy of the selector button of the item put into it, keeps
    /// that item's id, and passes a tap to its observer. A premium slot is forbidden to players
    /// without premium.
    /// </summary>
    public class EquipmentSlot : MonoBehaviour, IPointerClickHandler
    {
        public delegate void OnClickSlot(EquipmentSlot slot);

        /// <summary>
        /// Panel that owns the slot and handles taps on it.
        /// </summary>
        public interface IEquipmentSlotObserver
        {
            EquipmentSlot.OnClickSlot OnClickSlot { get; }
        }

        [SerializeField]
        private GameObject itemHolder;

        [SerializeField]
        private GameObject forbiddenOverlay;

        [SerializeField]
        private GameObject selection;

        [SerializeField]
        private bool isPremiumSlot;

        [SerializeField]
        private bool isUniqueSlot;

        /// <summary>
        /// The copy of the selector button that the slot holds, null when empty.
        /// </summary>
        public GameObject buttonCopy { get; private set; }

        /// <summary>
        /// Where the slot's item and marks are placed.
        /// </summary>
        public GameObject slot => itemHolder != null ? itemHolder : gameObject;

        public IEquipmentSlotObserver Observer { get; set; }

        public string Id { get; private set; }

        public bool Filled => !string.IsNullOrEmpty(Id);

        public bool IsUniqueSlot => isUniqueSlot;

        public bool IsSlotForbidden => isPremiumSlot && !SolleTia.BackEnd.PlayFabPremiumCtrl.UserHasPremium();

        /// <summary>
        /// Mark that is shown on a filled slot whose item can be taken out.
        /// </summary>
        public GameObject Cross { get; set; }

        public bool Selection
        {
            get => selection != null && selection.activeSelf;
            set
            {
                if (selection != null)
                {
                    selection.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Puts the item of the selector button into the slot, replacing what was there.
        /// </summary>
        public void AssignSlot(GameObject button)
        {
            Clear();
            if (button == null)
            {
                return;
            }
            Id = EquipmentSelector.GetButtonId(button);
            buttonCopy = EquipmentSelectorGrid.CoppyButtonTo(button, slot, true);
            DrawElement();
        }

        public void Clear()
        {
            if (buttonCopy != null)
            {
                Destroy(buttonCopy);
            }
            buttonCopy = null;
            Id = null;
            DrawElement();
        }

        /// <summary>
        /// Shows whether the slot is forbidden and whether it holds an item.
        /// </summary>
        public void DrawElement()
        {
            if (forbiddenOverlay != null)
            {
                forbiddenOverlay.SetActive(IsSlotForbidden);
            }
            if (buttonCopy != null)
            {
                buttonCopy.SetActive(!IsSlotForbidden);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Observer?.OnClickSlot?.Invoke(this);
        }
    }
}
