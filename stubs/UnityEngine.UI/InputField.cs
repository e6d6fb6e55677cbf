// Stand-in for the Unity UI module (UnityEngine.UI.InputField): keeps its text and raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// An editable text field.
    /// </summary>
    public class InputField : Selectable
    {
        /// <summary>
        /// Event raised with the new text.
        /// </summary>
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string m_Text = string.Empty;

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>
        /// The text; null is kept as empty and a change raises onValueChanged.
        /// </summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_Text == newText)
                {
                    return;
                }
                m_Text = newText;
                onValueChanged.Invoke(m_Text);
            }
        }
    }
}
