// Stand-in for the Unity UI module (UnityEngine.UI.Button): a control whose onClick is a working UnityEvent.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A clickable control.
    /// </summary>
    public class Button : Selectable
    {
        /// <summary>
        /// Event raised on a click.
        /// </summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }
}
