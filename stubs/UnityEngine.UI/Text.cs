// Stand-in for the Unity UI module (UnityEngine.UI.Text): keeps its string and font size; nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>
    /// Displays a string.
    /// </summary>
    public class Text : Graphic
    {
        private string m_Text = string.Empty;
        private int m_FontSize = 14;

        /// <summary>
        /// The shown string; null is kept as empty, as the engine does.
        /// </summary>
        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text))
                    {
                        return;
                    }
                    m_Text = string.Empty;
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                }
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                if (m_FontSize == value)
                {
                    return;
                }
                m_FontSize = value;
                SetVerticesDirty();
            }
        }
    }
}
