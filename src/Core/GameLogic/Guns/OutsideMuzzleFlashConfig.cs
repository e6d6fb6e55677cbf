/*
 * Asset-menu config that derives directly from GunVisualPartBaseConfig. Create builds an
 * OutsideMuzzleFlash for the gun and passes this config, so the part can read the Particle and
 * OffcetsConfig values set here along with the fire-phase offsets.
 */
using System;
using Core.GameLogic.Aspects.Configs.TargetingSystem;
using Core.Shared.Visual.Particles;
using Core.Visual.Guns;
using Core.Visual.Guns.GunMuzzleFlash;
using UnityEngine;


namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(fileName = "OutsideMuzzleFlash", menuName = "Configs/GunsConfigs/MuzleFlashes/OutsideMuzzleFlash", order = 0)]
    [Serializable]
    public class OutsideMuzzleFlashConfig : GunVisualPartBaseConfig
    {
        [SerializeField]
        public ParticleConfig Particle;

        [SerializeField]
        public PersonalOffsetConfig OffcetsConfig;
        
        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new OutsideMuzzleFlash(gun, this);
        }
    }
}
