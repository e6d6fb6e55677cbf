using UnityEngine;

namespace Assets.Scripts.UI.EventImage
{
    public partial class UIEventImage
    {
        /// <summary>
        /// Where the image flies to.
        /// </summary>
        private Vector3 destinationPosition;

        /// <summary>
        /// The position on the straight way to the destination; the drawn position adds
        /// offsetVector, which bends the way into an arc.
        /// </summary>
        private Vector3 virtualVector;
        private Vector3 offsetVector;
    }
}
