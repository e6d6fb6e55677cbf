using System;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    [Serializable]
    public enum GunMuzzleFlashPlayingType
    {
        /// <summary>
        /// WhenFire is the zero default, and later values step by 10.
        /// </summary>
        WhenFire,
        EachShot = 10,
        OnAnimationEvents = 20,
    }
}
