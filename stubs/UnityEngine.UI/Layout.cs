// Stand-in for the Unity UI module (UnityEngine.UI layout: LayoutGroup, Horizontal/VerticalLayoutGroup, LayoutElement, ContentSizeFitter, LayoutRebuilder): settings are kept, the preferred height is measured from the children, rebuilds move nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the layout groups.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        /// <summary>
        /// Height the group wants for its children.
        /// </summary>
        public abstract float preferredHeight { get; }

        /// <summary>
        /// Tells whether a child takes part in the layout: active and not marked to ignore it.
        /// </summary>
        protected static bool IsLaidOut(Transform child)
        {
            if (!child.gameObject.activeInHierarchy)
            {
                return false;
            }
            LayoutElement element = child.GetComponent<LayoutElement>();
            return element == null || !element.ignoreLayout;
        }

        protected static float HeightOf(Transform child)
        {
            RectTransform rt = child as RectTransform;
            return rt != null ? rt.rect.height * rt.localScale.y : 0f;
        }
    }

    /// <summary>
    /// Lays children out in a row or a column.
    /// </summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        private float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        /// <summary>
        /// A column sums its children's heights and the spacing between them; a row takes the
        /// tallest child. Padding is added in both.
        /// </summary>
        protected float MeasureHeight(bool isVertical)
        {
            float total = 0f;
            int count = 0;
            foreach (Transform child in transform)
            {
                if (!IsLaidOut(child))
                {
                    continue;
                }
                float height = HeightOf(child);
                total = isVertical ? total + height : Mathf.Max(total, height);
                count++;
            }
            if (isVertical && count > 1)
            {
                total += m_Spacing * (count - 1);
            }
            return total + padding.vertical;
        }
    }

    /// <summary>
    /// Lays children out in a row.
    /// </summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredHeight
        {
            get { return MeasureHeight(false); }
        }
    }

    /// <summary>
    /// Lays children out in a column.
    /// </summary>
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredHeight
        {
            get { return MeasureHeight(true); }
        }
    }

    /// <summary>
    /// Layout settings of one element.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        private bool m_IgnoreLayout;

        public bool ignoreLayout
        {
            get { return m_IgnoreLayout; }
            set { m_IgnoreLayout = value; }
        }
    }

    /// <summary>
    /// Sizes a rect to its content.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
    }

    /// <summary>
    /// Rebuilds layouts.
    /// </summary>
    public class LayoutRebuilder
    {
        /// <summary>
        /// Rebuilds the layout under a rect now; layout is not computed here, so nothing moves.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
