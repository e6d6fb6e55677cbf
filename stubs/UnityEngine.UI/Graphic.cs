// Stand-in for the Unity UI module (UnityEngine.UI.Graphic): a drawable UI element that keeps its colour, material and raycast flag; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of every drawable UI element.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;
        private Material m_Material;
        private static Material s_DefaultUI;

        /// <summary>
        /// Tint of the element.
        /// </summary>
        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Whether the element can be hit by pointer raycasts.
        /// </summary>
        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        /// <summary>
        /// Material used to draw the element; the engine's default UI material when none is set.
        /// </summary>
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }); }
            set
            {
                if (m_Material == value)
                {
                    return;
                }
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>
        /// Marks the material for a rebuild; nothing is drawn here, so nothing is rebuilt.
        /// </summary>
        public virtual void SetMaterialDirty()
        {
        }

        /// <summary>
        /// Marks the mesh for a rebuild; nothing is drawn here, so nothing is rebuilt.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
        }

        /// <summary>
        /// Fills the mesh of the element.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
