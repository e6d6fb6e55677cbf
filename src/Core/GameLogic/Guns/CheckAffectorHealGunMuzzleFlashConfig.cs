/*
 * Asset for a heal-gun muzzle flash that also holds an affector config and a particle config;
 * Create hands this whole asset to a new CheckAffectorHealGunMuzzleFlash bound to the given gun
 * visual object.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visual.Particles;
using Core.Visual.Guns;
using Core.Visual.Guns.GunMuzzleFlash;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(fileName = "CheckAffectorHealGunMuzzleFlash", menuName = "Configs/GunsConfigs/MuzleFlashes/CheckAffectorHealGunMuzzleFlash", order = 0)]
    [System.Serializable]
    public class CheckAffectorHealGunMuzzleFlashConfig : GunMuzzleFlashBaseConfig
    {
        public AffectorConfig AffectorConfig;
        public ParticleConfig HealGunFxConfig;
        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new CheckAffectorHealGunMuzzleFlash(gun, this);
        }
    }
}
