/*
 * Registry of on-screen controls: one joystick per JoysticksType, a single ultimate button, and
 * named button slots grouped by SlotsButtonsType.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.GameObjects;

namespace Core.UI.SlotsElements
{
    public interface ISlotElementsManager
    {
        SlotJoystickElement GetJoystickByType(JoysticksType joystickType);
        void SetJoystickByType(SlotJoystickElement joystick, JoysticksType joystickType);
        SlotButtonElement GetUltimateButton();
        void SetUltimateButton(SlotButtonElement ultimateButton);

        /// <summary>
        /// Returns a list because several named slots can share one SlotsButtonsType.
        /// </summary>
        List<SlotButtonElement> GetButtonsSlotsByType(SlotsButtonsType slotsType);
        void SetButtonSlotByType(SlotButtonElement slotButton, SlotsButtonsType slotsType, string slotName);
        void ClearButtons();
    }
}
