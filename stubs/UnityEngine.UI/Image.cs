// Stand-in for the Unity UI module (UnityEngine.UI.Image): keeps its sprite, fill and aspect settings; nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>
    /// Displays a sprite.
    /// </summary>
    public class Image : Graphic
    {
        private Sprite m_Sprite;
        private float m_FillAmount = 1f;
        private bool m_PreserveAspect;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value)
                {
                    return;
                }
                m_Sprite = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Filled part of the image, kept between 0 and 1.
        /// </summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (m_FillAmount == clamped)
                {
                    return;
                }
                m_FillAmount = clamped;
                SetVerticesDirty();
            }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set
            {
                m_PreserveAspect = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Sizes the rect to the sprite's size in pixels.
        /// </summary>
        public void SetNativeSize()
        {
            if (m_Sprite == null)
            {
                return;
            }
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }
}
