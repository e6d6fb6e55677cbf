/*
 * Asset holding the clips a gun plays at each firing stage: ambient, fire start and stop, each
 * shot, the ongoing fire loop, and reloading. Create builds a GunSoundEffects from it for the
 * given gun visual.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Visual.Guns;
using Core.Sounds;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(fileName = "GunSoundEffectsConfig", menuName = "Configs/GunsConfigs/Sound/BasedEffects", order = 1)]
    [System.Serializable]
    public class GunSoundEffectsConfig : GunVisualPartBaseConfig
    {
        public ProccesAudioClipInfo OnAmbient;
        public AudioClipInfo OnFireStart;
        public AudioClipInfo OnFireStop;
        public AudioClipInfo OnShot;
        public ProccesAudioClipInfo OnFireProccess;
        public AudioClipInfo OnReloading;

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunSoundEffects(this, gun);
        }
    }
}
