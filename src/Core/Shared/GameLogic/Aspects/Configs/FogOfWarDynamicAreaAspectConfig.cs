/*
 * Asset type that binds IFogOfWarDynamicAreaAspect to FogOfWarDynamicAreaAspect. It lists dynamic
 * fog areas, each wrapped together with its own active flag.
 */
using System;
using Core.Matchmaking;
using Core.Shared.FogOfWar;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FogOfWarDynamicAreaAspect", menuName = "Configs/AspectConfigs/FogOfWar/FogOfWarDynamicAreaAspect")]
    public class FogOfWarDynamicAreaAspectConfig : AspectConfigBase<IFogOfWarDynamicAreaAspect, FogOfWarDynamicAreaAspect>
    {
        [SerializeField]
        public FogOfWarDynamicAreaWithStatus[] DynamicAreas;
    }

    [Serializable]
    public class FogOfWarDynamicAreaWithStatus
    {
        [SerializeField]
        public FogOfWarDynamicAreaConfig DynamicArea;
        
        /// <summary>
        /// Each wrapped area starts active in new assets unless this flag is unticked.
        /// </summary>
        public bool IsActive = true;
    }
}
