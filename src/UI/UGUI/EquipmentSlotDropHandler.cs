using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.UGUI
{
    /// <summary>
    /// Sits on the item shown in a loadout slot: a selector button dropped onto it takes that
    /// item's place in the loadout.
    /// </summary>
    public class EquipmentSlotDropHandler : MonoBehaviour, IDropHandler
    {
        public void OnDrop(PointerEventData eventData)
        {
            var slot = GetComponentInParent<EquipmentSlot>();
            if (slot == null || eventData.pointerDrag == null || EquipmentSlotsController.instance == null)
            {
                return;
            }
            string newItemId = EquipmentSelector.GetButtonId(eventData.pointerDrag);
            EquipmentSlotsController.instance.AddToSlot(newItemId, true, slot.Id);
        }
    }
}
