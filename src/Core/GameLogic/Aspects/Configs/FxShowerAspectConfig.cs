/*
 * Asset type that binds IFxShowerAspect to FxShowerAspect and lists the particle configs it treats
 * as permanent.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FxShowerAspect", menuName = "Configs/AspectConfigs/FxShowersAspectsConfig/FxShowerAspect")]
    public class FxShowerAspectConfig : AspectConfigBase<IFxShowerAspect, FxShowerAspect>
    {
        [SerializeField]
        public ParticleConfig[] PermanentParticles;
    }
}
