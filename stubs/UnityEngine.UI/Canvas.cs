// Stand-in for the Unity UI module (UnityEngine.Canvas, CanvasGroup, RenderMode): keep their settings; nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// How a canvas is placed on screen.
    /// </summary>
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
    }

    /// <summary>
    /// Root of a UI hierarchy.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        private Camera m_WorldCamera;
        private float m_PlaneDistance = 100f;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }

        public Camera worldCamera
        {
            get { return m_WorldCamera; }
            set { m_WorldCamera = value; }
        }

        public float planeDistance
        {
            get { return m_PlaneDistance; }
            set { m_PlaneDistance = value; }
        }

        /// <summary>
        /// The screen area of the canvas: its camera's area in camera space, else the whole screen.
        /// </summary>
        public Rect pixelRect
        {
            get
            {
                if (m_RenderMode == RenderMode.ScreenSpaceCamera && m_WorldCamera != null)
                {
                    return m_WorldCamera.pixelRect;
                }
                return new Rect(0f, 0f, Screen.width, Screen.height);
            }
        }

        /// <summary>
        /// Brings every canvas up to date; nothing is drawn here, so nothing waits.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    /// <summary>
    /// Alpha and input settings for a UI subtree.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;
        private bool m_Interactable = true;
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }
}
