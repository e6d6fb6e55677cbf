// Stand-in for the Unity UI module (UnityEngine.UI.BaseMeshEffect, Shadow, Outline, RectMask2D): keep their settings; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the effects that change a Graphic's mesh.
    /// </summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    /// <summary>
    /// Drop shadow of a Graphic.
    /// </summary>
    public class Shadow : BaseMeshEffect
    {
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }
    }

    /// <summary>
    /// Outline of a Graphic.
    /// </summary>
    public class Outline : Shadow
    {
    }

    /// <summary>
    /// Clips children to the rect.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
    }
}
