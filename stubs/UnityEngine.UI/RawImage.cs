// Stand-in for the Unity UI module (UnityEngine.UI.RawImage): keeps its texture and UV rect; nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>
    /// Displays a texture.
    /// </summary>
    public class RawImage : Graphic
    {
        private Texture m_Texture;
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (m_Texture == value)
                {
                    return;
                }
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set
            {
                if (m_UVRect == value)
                {
                    return;
                }
                m_UVRect = value;
                SetVerticesDirty();
            }
        }
    }
}
