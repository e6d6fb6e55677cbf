/*
 * Asset type that uses the generic IAspect and BaseAspect binding and holds the
 * HideTimeAfterDamage value, which FogOfWarVictimRevealerAspect passes to ShowVictim.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FogOfWarVictimRevealerAspectConfig", menuName = "Configs/AspectConfigs/FogOfWar/FogOfWarVictimRevealerAspectConfig")]
    public class FogOfWarVictimRevealerAspectConfig : AspectConfigBase<IAspect, BaseAspect>
    {
        [SerializeField]
        public float HideTimeAfterDamage;
    }
}
