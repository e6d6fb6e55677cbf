/*
 * Muzzle flash rendering modes numbered from 1, so the value 0 names no mode.
 */
namespace Core.Visual.Guns.GunMuzzleFlash
{
    public enum ModesOfRendering
    {
        AllRandom = 1,
        FixedHeight = 2,
        WithoutRandom = 3
    }
}
