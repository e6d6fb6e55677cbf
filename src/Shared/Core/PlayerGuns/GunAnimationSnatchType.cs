/*
 * Byte-backed, serializable gun animation kinds, with NaN = 0 as the default. Families are grouped
 * by tens: heavy at 10, middle at 20 and unique at 100 and above.
 */
using System;

namespace Shared.Core.PlayerGuns
{
    [Serializable]
    public enum GunAnimationSnatchType : byte
    {
        NaN = 0,
        HeavyOneShot = 10,
        HeavyLoopShot = 11,
        MiddleOneShot = 20,
        MiddleLoopShot = 21,
        SwordOneShot = 40,
        HandOneShot = 50,
        HammerOneShot = 60,
        UniqueAcid = 100,
        UniqueFrost = 101,
        UniqueGrenade = 102,
        UniqueShocker = 103,
        UniqueClaws = 104,
    }
}
