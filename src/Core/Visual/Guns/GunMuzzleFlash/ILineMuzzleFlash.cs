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
    }
}
