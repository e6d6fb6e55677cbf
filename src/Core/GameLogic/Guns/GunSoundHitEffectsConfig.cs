/*
 * Settings for hit sounds played by a gun's visual, with clips chosen by targeting group. Create
 * builds a GunSoundHitEffects from this asset.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Visual.Guns;
using Core.Sounds;
using Shared.Core.Groups;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(fileName = "GunSoundHitEffectsConfig", menuName = "Configs/GunsConfigs/Sound/HitEffects", order = 1)]
    [System.Serializable]
    public class GunSoundHitEffectsConfig : GunVisualPartBaseConfig
    {
        /// <summary>
        /// The four modes combine two choices: whether sounds are triggered by an event or by
        /// ShotPeriod, and whether a check is also made. The two properties below decode these
        /// choices.
        /// </summary>
        public enum SoundHitType
        {
            ShotByPeriod = 0,
            ShotAndCheckByPeriod = 1,
            ShotAtEvent = 2,
            ShotAndCheckAtEvent = 3,
        }

        public float ShotPeriod;

        public SoundHitType TypeShoting = SoundHitType.ShotAtEvent;

        public float CheckPeriod = 1;
        public float CheckDistance;

        public ColliderSoundGroup[] GroupsSounds;

        public bool IsTypeShotAtEvent => TypeShoting == SoundHitType.ShotAndCheckAtEvent || TypeShoting == SoundHitType.ShotAtEvent;
        /// <summary>
        /// For example, ShotAndCheckByPeriod makes IsTypeShotAtEvent false and IsTypeCheckOnShot
        /// true.
        /// </summary>
        public bool IsTypeCheckOnShot => TypeShoting == SoundHitType.ShotAndCheckAtEvent || TypeShoting == SoundHitType.ShotAndCheckByPeriod;

        [Serializable]
        public class ColliderSoundGroup
        {
            public TargetingGroupsConfig TargetingGroup;
            public AudioClipInfo Audio;
        }

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunSoundHitEffects(this, gun);
        }
    }
}
