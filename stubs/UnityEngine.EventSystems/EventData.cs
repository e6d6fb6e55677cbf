// Stand-in for the Unity UI module (UnityEngine.EventSystems.BaseEventData, PointerEventData): the data handed to UI event handlers.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Data of a UI event.
    /// </summary>
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }

    /// <summary>
    /// Data of a pointer (touch or mouse) event.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>
        /// The object being dragged, if any.
        /// </summary>
        public GameObject pointerDrag { get; set; }

        /// <summary>
        /// Current pointer position in screen pixels.
        /// </summary>
        public Vector2 position { get; set; }
    }
}
