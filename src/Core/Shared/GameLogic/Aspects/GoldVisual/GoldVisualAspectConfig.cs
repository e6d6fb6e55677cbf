/*
 * Asset-menu config that names GoldVisualAspect as the realization of IGoldVisualAspect. It holds
 * the offset particle effect and the sound info used when money is shown.
 */
using System;
using Core.Sounds;
using Core.GameLogic.Aspects.HealthAspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.GoldVisual
{
    [Serializable]
    [CreateAssetMenu(fileName = "GoldVisualAspectConfig", menuName = "Configs/AspectConfigs/VisualAspectConfigs/GoldVisualAspectConfig")]
    public class GoldVisualAspectConfig: AspectConfigBase<Core.GameLogic.Aspects.GoldVisual.IGoldVisualAspect, Core.GameLogic.Aspects.GoldVisual.GoldVisualAspect>
    {
        [SerializeField]
        public OffsetedParticleObject GoldFx;
        [SerializeField]
        public AudioClipInfo OnShowMoneySound;
    }
}
