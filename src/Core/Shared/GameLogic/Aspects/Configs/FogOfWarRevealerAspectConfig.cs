/*
 * Fog-of-war settings asset that binds IFogOfWarRevealerAspect to FogOfWarRevealerAspect. It holds
 * vertical vision, a base vision range and separate ranges for inside and around bushes.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FogOfWarRevealerAspect", menuName = "Configs/AspectConfigs/FogOfWar/FogOfWarRevealerAspect")]
    public class FogOfWarRevealerAspectConfig : AspectConfigBase<IFogOfWarRevealerAspect, FogOfWarRevealerAspect>
    {
        [SerializeField]
        public float UpVision;
        
        /// <summary>
        /// VisionRange and VisionRangeData.BaseValue both start at 6 but are stored separately, so
        /// an asset can end up with two different values.
        /// </summary>
        [SerializeField]
        public float VisionRange = 6;
        
        [SerializeField]
        public ComplexFloatData VisionRangeData = new ComplexFloatData
        {
            BaseValue = 6
        };
        
        /// <summary>
        /// The defaults are 1.5 inside a bush and 4 around one.
        /// </summary>
        [SerializeField]
        public float VisionRangeInsideBush = 1.5f;

        [SerializeField]
        public float VisionRangeAroundBush = 4;
    }
}
