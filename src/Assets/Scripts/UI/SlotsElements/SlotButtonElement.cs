using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Core.UI.SlotsElements
{
    /// <summary>
    /// Slot of a battle button (weapon, tower, reinforcement, ability, consumable). Reports presses
    /// with the name of the element it holds, as set by the slot elements manager.
    /// </summary>
    public class SlotButtonElement : MonoBehaviour, ISlotElement, IPointerDownHandler, IPointerUpHandler
    {
        public event Action<string> OnDown;
        public event Action<string> OnPress;
        public event Action<string> OnUp;
        public event Action<float, float> OnMove;

        public string ElementName { get; private set; }

        public bool IsPressed { get; private set; }

        public void SetElementName(string elementName)
        {
            ElementName = elementName;
        }

        /// <summary>
        /// Drops every handler, so the slot can be bound anew.
        /// </summary>
        public void Clear()
        {
            OnDown = null;
            OnPress = null;
            OnUp = null;
            OnMove = null;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            IsPressed = true;
            OnDown?.Invoke(ElementName);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            IsPressed = false;
            OnUp?.Invoke(ElementName);
        }

        private void Update()
        {
            if (IsPressed)
            {
                OnPress?.Invoke(ElementName);
            }
        }

        private void OnDisable()
        {
            IsPressed = false;
        }
    }
}
