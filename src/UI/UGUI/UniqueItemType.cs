/*
 * Serializable unique item kinds: ability, gun, or All = 2 for both.
 */
using System;

namespace UI.UGUI
{
    [Serializable]
    public enum UniqueItemType
    {
        Ability = 0,
        Gun = 1,
        All = 2,
    }
}
