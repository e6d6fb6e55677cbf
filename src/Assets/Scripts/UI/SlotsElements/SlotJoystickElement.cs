/*
 * Turns pointer input on the stick into events: down and up report the game object's name, OnPress
 * fires every frame between them, and each drag raises OnMove with the unit direction from the
 * stick's position to the pointer. Start hands the stick to the slot elements manager under its
 * set type, and skips this when no game UI exists.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Core.UI.SlotsElements
{
    /// <summary>
    /// On-screen stick of the battle UI. Registers itself by its type with the slot elements
    /// manager and reports the stick direction, measured from the stick's rest position.
    /// </summary>
    public class SlotJoystickElement : MonoBehaviour, ISlotElement, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        [SerializeField]
        private JoysticksType joystickType;

        public event Action<string> OnDown;
        public event Action<string> OnPress;
        public event Action<string> OnUp;
        public event Action<float, float> OnMove;

        public bool IsPressed { get; private set; }

        private void Start()
        {
            if (Client.Game.UI != null)
            {
                Client.Game.UI.SlotsElementsManager.SetJoystickByType(this, joystickType);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            IsPressed = true;
            OnDown?.Invoke(name);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Normalizing keeps only the angle: a pointer 30 right and 40 above the stick gives
            // (0.6, 0.8), and a pointer exactly on it gives (0, 0).
            Vector2 direction = (eventData.position - (Vector2)transform.position).normalized;
            OnMove?.Invoke(direction.x, direction.y);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            IsPressed = false;
            OnUp?.Invoke(name);
        }

        private void Update()
        {
            if (IsPressed)
            {
                OnPress?.Invoke(name);
            }
        }
    }
}
