/*
 * Asset type for the capture-point sound aspect, pairing IPointSoundVisualAspect with
 * PointSoundVisualAspect and holding one clip for each capture speed plus the AudioMixerGroup for
 * output.
 */
using System;
using Core.GameLogic.Aspects.PointVisual;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Networking;

    namespace Core.Shared.GameLogic.Aspects.PointVisual
{
    [CreateAssetMenu(fileName = "PointSoundVisualConfig", menuName = "Configs/AspectConfigs/VisualAspectConfigs/PointSoundVisualConfig")]
    [Serializable]
    public class PointSoundVisualConfig : AspectConfigBase<IPointSoundVisualAspect, PointSoundVisualAspect>
    {
        public AudioClip SlowCaptureClip;
        public AudioClip NormalCaptureClip;
        public AudioClip FastCaptureClip;
        public AudioMixerGroup MixerGroup;
    }
}
