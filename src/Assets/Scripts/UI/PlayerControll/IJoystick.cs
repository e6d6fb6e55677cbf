/*
 * Read-only joystick state: a 2D direction and whether it is pressed.
 */
using UnityEngine;

namespace Assets.Scripts.UI.PlayerControll
{
    public interface IJoystick
    {
        Vector2 Direction { get; }

        bool Pressed { get; }
    }
}
