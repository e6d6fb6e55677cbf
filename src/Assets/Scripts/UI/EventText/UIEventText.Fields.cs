using UnityEngine;

namespace Assets.Scripts.UI.EventText
{
    public partial class UIEventText
    {
        /// <summary>
        /// The world position the text is shown at, turned into a canvas position every frame.
        /// </summary>
        private Vector3 scenePosition;
    }
}
