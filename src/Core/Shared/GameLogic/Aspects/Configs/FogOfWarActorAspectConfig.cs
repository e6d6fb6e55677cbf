/*
 * Fog-of-war settings asset that binds IFogOfWarActorAspect to FogOfWarActorAspect. It holds an
 * ally-visibility flag, an invisibility switch and a radius that forces visibility.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FogOfWarActorAspect", menuName = "Configs/AspectConfigs/FogOfWar/FogOfWarActorAspect")]
    public class FogOfWarActorAspectConfig : AspectConfigBase<IFogOfWarActorAspect, FogOfWarActorAspect>
    {
        [SerializeField]
        public bool AlwaysShowForAllies;
        
        /// <summary>
        /// As a ComplexBoolData, invisibility has a BaseValue that starts false, so actors are
        /// visible unless the value is changed.
        /// </summary>
        [SerializeField]
        public ComplexBoolData IsInvisible = new ComplexBoolData
        {
            BaseValue = false
        };
        
        [SerializeField]
        public float IntersectionActorForceVisibleRadius;
    }
}
