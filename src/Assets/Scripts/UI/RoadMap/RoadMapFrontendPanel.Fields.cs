using UnityEngine;

namespace Assets.Scripts.UI.RoadMap
{
    public partial class RoadMapFrontendPanel
    {
        /// <summary>
        /// Mouse position of the previous frame, for the drag offset.
        /// </summary>
        private Vector3 lastMousePosition;
    }
}
