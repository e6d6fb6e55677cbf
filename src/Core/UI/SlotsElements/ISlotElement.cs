/*
 * UI slot that raises down, press and up events with a string, and a move event with two floats.
 */
using System;
using UnityEngine;

namespace Core.UI.SlotsElements
{
    public interface ISlotElement
    {
        event Action<string> OnDown;
        event Action<string> OnPress;
        event Action<string> OnUp;
        event Action<float, float> OnMove;
    }
}
