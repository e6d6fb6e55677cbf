/*
 * Asset-menu config whose Create builds a HealGunMuzzleFlash for the given gun. It passes itself
 * along, so the new part can read HealGunFxConfig and any inherited settings.
 */
using System;
using Core.Shared.Visual.Particles;
using Core.Visual.Guns;
using Core.Visual.Guns.GunMuzzleFlash;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(fileName = "HealGunMuzzleFlash", menuName = "Configs/GunsConfigs/MuzleFlashes/HealGunMuzzleFlash", order = 0)]
    [Serializable]
    public class HealGunMuzzleFlashConfig : GunMuzzleFlashBaseConfig
    {
        public ParticleConfig HealGunFxConfig;

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new HealGunMuzzleFlash(gun, this);
        }
    }
}
