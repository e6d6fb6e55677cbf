using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Puts its vertical scroll rect back to the top or the bottom each time it is enabled, and
    /// on demand.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ForceScrollOnEnable : MonoBehaviour
    {
        public enum ScrollOption
        {
            Top = 0,
            Bottom = 1,
        }

        [SerializeField]
        private ScrollOption scrollOnEnable = ScrollOption.Top;

        private void OnEnable()
        {
            ForceScroll(scrollOnEnable);
        }

        /// <summary>
        /// A vertical normalized position of 1 is the top of the content and 0 the bottom.
        /// </summary>
        public void ForceScroll(ScrollOption option)
        {
            var scroll = GetComponent<ScrollRect>();
            scroll.verticalNormalizedPosition = option == ScrollOption.Top ? 1f : 0f;
        }
    }
}
