using System;
using System.Collections.Generic;

namespace Core.UI.SlotsElements
{
    /// <summary>
    /// Binds one handler to the press of every slot in a list.
    /// </summary>
    public static class SlotElementsExtensions
    {
        public static void SubscribeOnDownAction(this List<SlotButtonElement> slots, Action<string> action)
        {
            foreach (var slot in slots)
            {
                slot.OnDown += action;
            }
        }

        public static void UnsubscribeOnDownAction(this List<SlotButtonElement> slots, Action<string> action)
        {
            foreach (var slot in slots)
            {
                slot.OnDown -= action;
            }
        }
    }
}
