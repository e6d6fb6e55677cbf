/*
 * Serializable moments at which a managed window may be shown, from login through to custom
 * conditions and game load.
 */
using System;

namespace UI.UGUI
{
    [Serializable]
    public enum WindowShowMoment
    {
        ShowAtLogin = 0,
        ShowAtEnterMatchPanel = 1,
        ShowAtViewMatchPanel = 2,
        ShowAtCustomConditions = 3,
        ShowAtLoadGame = 4,
    }
}
