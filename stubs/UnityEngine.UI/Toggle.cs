// Stand-in for the Unity UI module (UnityEngine.UI.Toggle, ToggleGroup): an on/off control raising onValueChanged when isOn changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// An on/off control.
    /// </summary>
    public class Toggle : Selectable
    {
        /// <summary>
        /// Event raised with the new state.
        /// </summary>
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>
        /// The state; a change raises onValueChanged.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    /// <summary>
    /// Groups toggles.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
    }
}
