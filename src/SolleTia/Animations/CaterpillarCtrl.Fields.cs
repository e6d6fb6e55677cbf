using UnityEngine;

namespace SolleTia.Animations
{
    public partial class CaterpillarCtrl
    {
        /// <summary>
        /// Position in the previous frame, for the velocity.
        /// </summary>
        private Vector3 lastPosition;

        /// <summary>
        /// Smoothed velocity and the SmoothDamp speed that goes with it.
        /// </summary>
        private Vector3 localVelocity;

        private Vector3 velocitySpeed;
    }
}
