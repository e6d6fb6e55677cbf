/*
 * Base muzzle-flash asset holding particle settings, a playing mode and optional animation event
 * names. Create builds a GunMuzzleFlashBase for the gun visual and passes this asset along. Other
 * flash configs in this folder derive from it.
 */
using Core.Shared.Visual.Particles;
using Core.Visual.Guns;
using Core.Visual.Guns.GunMuzzleFlash;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(fileName = "GunMuzzleFlashBase", menuName = "Configs/GunsConfigs/MuzleFlashes/GunMuzzleFlashBase", order = 0)]
    [System.Serializable]
    public class GunMuzzleFlashBaseConfig : GunVisualPartBaseConfig
    {
        [Tooltip("Мазл флеши спавниться от точки(внутри визуала оружия) с именем: MuzzleFlashSpawnPoint")]
        [SerializeField] public ParticleConfig ParticleConfig;

        [Tooltip("Определяет в каком режими проигрывается мазл флеш")]
        [SerializeField] public GunMuzzleFlashPlayingType PlayingType;

        [System.Serializable]
        public struct AnimationEvents
        {
            [SerializeField] public string PlayEvent;
            [SerializeField] public string StopEvent;
            /// <summary>
            /// True when either name is set, so a flash that has only a play event still counts;
            /// null and empty strings are both treated as unset.
            /// </summary>
            public bool HasEvents => !string.IsNullOrEmpty(PlayEvent) || !string.IsNullOrEmpty(StopEvent);
        }

        [SerializeField] public AnimationEvents AnimationEventNames;

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunMuzzleFlashBase(gun, this);
        }
    }
}
