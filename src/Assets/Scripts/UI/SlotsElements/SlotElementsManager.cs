/*
 * Keeps the battle UI's slot controls by type and hands them out again. A joystick or the ultimate
 * button is one entry that a later set replaces. Button slots collect per type in lists made on
 * first request. SetButtonSlotByType names a button before adding it, so the button's press events
 * carry that name. ClearButtons empties the lists but keeps them, so a list handed out earlier is
 * still the one later slots go into.
 */
using System.Collections.Generic;

namespace Core.UI.SlotsElements
{
    /// <summary>
    /// Keeps the battle UI's slots: one joystick per type, one ultimate button and a list of
    /// button slots per type.
    /// </summary>
    public class SlotElementsManager : ISlotElementsManager
    {
        private readonly Dictionary<JoysticksType, SlotJoystickElement> joysticks = new Dictionary<JoysticksType, SlotJoystickElement>();
        private readonly Dictionary<SlotsButtonsType, List<SlotButtonElement>> buttons = new Dictionary<SlotsButtonsType, List<SlotButtonElement>>();
        private SlotButtonElement ultimateButton;

        public SlotJoystickElement GetJoystickByType(JoysticksType joystickType)
        {
            // For a type with no joystick set, the out variable keeps its default and the caller
            // gets null.
            joysticks.TryGetValue(joystickType, out var joystick);
            return joystick;
        }

        public void SetJoystickByType(SlotJoystickElement joystick, JoysticksType joystickType)
        {
            joysticks[joystickType] = joystick;
        }

        public SlotButtonElement GetUltimateButton()
        {
            return ultimateButton;
        }

        public void SetUltimateButton(SlotButtonElement ultimateButton)
        {
            this.ultimateButton = ultimateButton;
        }

        public List<SlotButtonElement> GetButtonsSlotsByType(SlotsButtonsType slotsType)
        {
            if (!buttons.TryGetValue(slotsType, out var slots))
            {
                slots = new List<SlotButtonElement>();
                buttons[slotsType] = slots;
            }
            return slots;
        }

        public void SetButtonSlotByType(SlotButtonElement slotButton, SlotsButtonsType slotsType, string slotName)
        {
            slotButton.SetElementName(slotName);
            var slots = GetButtonsSlotsByType(slotsType);
            // A button set twice stays once in the list but takes the newer name.
            if (!slots.Contains(slotButton))
            {
                slots.Add(slotButton);
            }
        }

        public void ClearButtons()
        {
            foreach (var slots in buttons.Values)
            {
                slots.Clear();
            }
        }
    }
}
