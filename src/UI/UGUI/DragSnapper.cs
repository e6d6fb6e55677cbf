using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Snaps a horizontal scroll rect to one of its items: after a drag it glides to the nearest
    /// item, and ScrollToItem sends it to a given one. The items are the active children of the
    /// content, spread evenly over the normalized position. OnSnapEnded reports the item index
    /// once the scroll rests on it.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class DragSnapper : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        public event Action<int> OnSnapEnded;

        /// <summary>
        /// Normalized position covered per second while snapping.
        /// </summary>
        public float speed = 1f;

        private ScrollRect scroll;
        private int targetIndex;
        private bool snapping;

        private ScrollRect Scroll
        {
            get
            {
                if (scroll == null)
                {
                    scroll = GetComponent<ScrollRect>();
                }
                return scroll;
            }
        }

        private int ItemsCount
        {
            get { return Scroll.content != null ? Scroll.content.GetActiveChildsCount() : 0; }
        }

        private float PositionOf(int index)
        {
            int count = ItemsCount;
            return count > 1 ? Mathf.Clamp01((float)index / (count - 1)) : 0f;
        }

        /// <summary>
        /// The index is clamped to the items there are. Immediately puts the scroll on the item at
        /// once and reports the snap; otherwise it glides there at speed.
        /// </summary>
        public void ScrollToItem(int index, bool immediately = false)
        {
            targetIndex = Mathf.Clamp(index, 0, Mathf.Max(ItemsCount - 1, 0));
            enabled = true;

            if (immediately)
            {
                Scroll.horizontalNormalizedPosition = PositionOf(targetIndex);
                FinishSnap();
            }
            else
            {
                snapping = true;
            }
        }

        /// <summary>
        /// Puts the scroll at its right end at once, without a snap.
        /// </summary>
        public void ForceScrollToRight()
        {
            snapping = false;
            Scroll.horizontalNormalizedPosition = 1f;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            snapping = false;
        }

        /// <summary>
        /// Example: 5 items at position 0.6 give 0.6 * 4 = 2.4, so the scroll snaps to item 2.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            int count = ItemsCount;
            int nearest = count > 1 ? Mathf.RoundToInt(Scroll.horizontalNormalizedPosition * (count - 1)) : 0;
            ScrollToItem(nearest);
        }

        private void Update()
        {
            if (!snapping)
            {
                return;
            }

            float target = PositionOf(targetIndex);
            Scroll.horizontalNormalizedPosition = Mathf.MoveTowards(Scroll.horizontalNormalizedPosition, target, speed * Time.deltaTime);
            if (Mathf.Approximately(Scroll.horizontalNormalizedPosition, target))
            {
                FinishSnap();
            }
        }

        private void FinishSnap()
        {
            snapping = false;
            OnSnapEnded?.Invoke(targetIndex);
        }
    }
}
