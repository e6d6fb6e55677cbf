using System;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    [Serializable]
    public enum GunMuzzleFlashPlayingType
    {
        /// <summary>
        /// PlayOnActive (plays for the whole fire window) is the zero default, and later values
        /// step by 10.
        /// </summary>
        PlayOnActive,
        EachShot = 10,
        OnAnimationEvents = 20,
    }
}
