using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Scroll rect that can be sent to one of its items: the items are the active children of the
    /// content, spread evenly over the normalized position. The scroll glides to the item, or
    /// jumps there when forced.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ManageableScroll : MonoBehaviour
    {
        [SerializeField]
        private bool horizontal = true;

        /// <summary>
        /// Normalized position covered per second while gliding.
        /// </summary>
        [SerializeField]
        private float speed = 2f;

        private ScrollRect scroll;
        private float target;
        private bool moving;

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

        private float Position
        {
            get { return horizontal ? Scroll.horizontalNormalizedPosition : Scroll.verticalNormalizedPosition; }
            set
            {
                if (horizontal)
                    Scroll.horizontalNormalizedPosition = value;
                else
                    Scroll.verticalNormalizedPosition = value;
            }
        }

        /// <summary>
        /// An object that is not an active item of the content leaves the scroll where it is.
        /// A vertical list runs from 1 at the top to 0 at the bottom.
        /// </summary>
        public void ScrollToGameObject(GameObject item, bool force)
        {
            var content = Scroll.content;
            if (content == null || item == null)
            {
                return;
            }

            int index = content.GetActiveChildElementIndex(item);
            if (index < 0)
            {
                return;
            }

            int count = content.GetActiveChildsCount();
            float position = count > 1 ? (float)index / (count - 1) : 0f;
            target = horizontal ? position : 1f - position;

            if (force)
            {
                moving = false;
                Position = target;
            }
            else
            {
                moving = true;
            }
        }

        private void Update()
        {
            if (!moving)
            {
                return;
            }

            Position = Mathf.MoveTowards(Position, target, speed * Time.deltaTime);
            if (Mathf.Approximately(Position, target))
            {
                moving = false;
            }
        }
    }
}
