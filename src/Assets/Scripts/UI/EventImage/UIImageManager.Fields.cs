using UnityEngine;

namespace Assets.Scripts.UI.EventImage
{
    public partial class UIImageManager
    {
        /// <summary>
        /// Moves both water destinations inward from the points given in
        /// SetWaterImagesDestinations.
        /// </summary>
        [SerializeField]
        private Vector3 waterImageOffset;

        private Vector3 leftWaterImageDestination;
        private Vector3 rightWaterImageDestination;
    }
}
