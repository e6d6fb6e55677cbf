// Stand-in for the Unity UI module (UnityEngine.UI.InputField): keeps its text, shows it on its text component and raises onValueChanged when it changes.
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

        [SerializeField]
        private Text m_TextComponent;

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>
        /// The label that shows the text as it is typed.
        /// </summary>
        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        /// <summary>
        /// The text; null is kept as empty, and a change raises onValueChanged and shows the text on
        /// the text component.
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
                if (m_TextComponent != null)
                {
                    m_TextComponent.text = m_Text;
                }
            }
        }
    }
}
