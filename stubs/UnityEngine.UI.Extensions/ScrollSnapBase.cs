// Stand-in for the Unity UI Extensions library (UnityEngine.UI.Extensions.ScrollSnapBase): pages are the children of the ScrollRect's content; a page change takes effect at once.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// A scroll view that snaps to whole pages, one page per child of its content.
    /// </summary>
    public class ScrollSnapBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Event raised with the new page.
        /// </summary>
        [Serializable]
        public class SelectionPageChangedEvent : UnityEvent<int>
        {
        }

        /// <summary>
        /// Raised with true when a drag starts and false when it ends.
        /// </summary>
        public static event Action<bool> OnDragStateChange;

        private GameObject[] _childObjects;
        private int _currentPage;

        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        /// <summary>
        /// The page objects, in order.
        /// </summary>
        public GameObject[] ChildObjects
        {
            get
            {
                if (_childObjects == null)
                {
                    InitialiseChildObjectsFromScene();
                }
                return _childObjects;
            }
        }

        /// <summary>
        /// The shown page; a change to another valid page (or to 0 with no pages) raises
        /// OnSelectionPageChangedEvent.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            internal set
            {
                if ((value != _currentPage && value >= 0 && value < ChildObjects.Length) || (value == 0 && ChildObjects.Length == 0))
                {
                    _currentPage = value;
                    OnSelectionPageChangedEvent.Invoke(_currentPage);
                }
            }
        }

        /// <summary>
        /// The transform holding the pages: the ScrollRect's content, else this object.
        /// </summary>
        protected Transform ScreensContainer
        {
            get
            {
                ScrollRect scrollRect = GetComponent<ScrollRect>();
                if (scrollRect != null && scrollRect.content != null)
                {
                    return scrollRect.content;
                }
                return transform;
            }
        }

        /// <summary>
        /// Goes to a page; out-of-range pages are ignored.
        /// </summary>
        public void ChangePage(int page)
        {
            if (0 <= page && page < ChildObjects.Length)
            {
                CurrentPage = page;
            }
        }

        /// <summary>
        /// Reads the pages again from the children of the container.
        /// </summary>
        protected void InitialiseChildObjectsFromScene()
        {
            Transform container = ScreensContainer;
            _childObjects = new GameObject[container.childCount];
            for (int i = 0; i < _childObjects.Length; i++)
            {
                _childObjects[i] = container.GetChild(i).gameObject;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            OnDragStateChange?.Invoke(true);
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            OnDragStateChange?.Invoke(false);
        }
    }
}
