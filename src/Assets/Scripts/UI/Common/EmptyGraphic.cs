/*
 * A Graphic that draws nothing: it clears its mesh and ignores dirty requests, so it keeps a rect
 * without rendering.
 */
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    public class EmptyGraphic : Graphic
    {
        public override void SetMaterialDirty()
        {
        }

        public override void SetVerticesDirty()
        {
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
