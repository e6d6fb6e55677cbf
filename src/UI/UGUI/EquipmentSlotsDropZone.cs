/*
 * Handles drops onto a slot area: the dragged object's UIHandler is run as if double-clicked when
 * its type fits the zone, abilities for the ability zone and weapons, reinforcements or towers for
 * the common zone.
 */
using UnityEngine.EventSystems;

namespace UI.UGUI
{
    public class EquipmentSlotsDropZone : UnityEngine.MonoBehaviour, IDropHandler
    {
        /// <summary>
        /// Not assigned in this class; subclasses set it.
        /// </summary>
        protected ZoneType zoneType;

        public void OnDrop(PointerEventData eventData)
        {
            // An object without a UIHandler gives null here, which fails every type check, so
            // nothing happens.
            UIHandler d = eventData.pointerDrag.GetComponent<UIHandler>();
            TrySetIntoSlot(d, zoneType);
        }

        private void TrySetIntoSlot(UIHandler handler, ZoneType zone)
        {
            switch(zone)
            {
                case ZoneType.AbilitiesZone:
                {
                    if (handler is AbilityUIHandler)
                    {
                        handler.OnDoubleClick();
                    }
                } break;

                case ZoneType.CommonZone:
                {
                    if (handler is WeaponUIHandler ||
                        handler is ReinforcementUIHandler ||
                        handler is TowerUIHandler)
                    {
                        handler.OnDoubleClick();
                    }
                } break;
            }
        }
    }
}
