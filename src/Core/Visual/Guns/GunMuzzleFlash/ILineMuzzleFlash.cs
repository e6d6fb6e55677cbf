#region using

using Core.Shared.GameLogic.Behaviours;
using UnityEngine;
using UnityEngine.Serialization;

#endregion

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public interface ILineMuzzleFlash : IHasTransform
    {
        /// <summary>
        /// Both get and set are available, so callers can toggle the flash and also query it.
        /// </summary>
        bool Show { get; set; }

        /// <summary>
        /// Point the line ends at; moveInstant moves the end there at once instead of easing it.
        /// </summary>
        void SetTargetPoint(UnityEngine.Vector3 point, bool moveInstant = false);
    }
}
