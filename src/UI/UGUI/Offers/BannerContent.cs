/*
 * Serializable kinds of banner content, numbered 0 to 4.
 */
using System;

namespace UI.UGUI.Offers
{
    [Serializable]
    public enum BannerContent
    {
        Premium = 0,
        Bills = 1,
        Chips = 2,
        Characters = 3,
        Skins = 4,
    }
}
