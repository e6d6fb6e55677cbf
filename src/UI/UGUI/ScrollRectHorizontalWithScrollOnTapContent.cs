using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Horizontal scroll rect whose items are spread evenly over the normalized position, so a
    /// tapped item can be scrolled to by its index among the active items of the content.
    /// </summary>
    public class ScrollRectHorizontalWithScrollOnTapContent : ScrollRect
    {
        /// <summary>
        /// Example: with 5 active items, index 2 gives position 0.5. With one item or none the
        /// position is 0.
        /// </summary>
        public void ScrollTo(int activeChildIndex)
        {
            int count = content != null ? content.GetActiveChildsCount() : 0;

            horizontalNormalizedPosition = count > 1 ? Mathf.Clamp01((float)activeChildIndex / (count - 1)) : 0f;
        }
    }
}
