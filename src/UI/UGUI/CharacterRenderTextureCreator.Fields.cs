using UnityEngine;

namespace UI.UGUI
{
    public partial class CharacterRenderTextureCreator
    {
        /// <summary>
        /// Shared by every preview: each new camera moves the offset on by offsetToAdd.
        /// </summary>
        protected static Vector3 currentCameraOffset;
        protected static readonly Vector3 offsetToAdd;
    }
}
