using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Editor asset that configures an AnimationSpecialAspect, which plays the special animation
    /// sets that skills ask for.
    /// </summary>
    [CreateAssetMenu(fileName = "AnimationSpecialAspect",
        menuName = "Configs/AspectConfigs/AnimationAspectConfigs/AnimationSpecialAspect")]
    [Serializable]
    public class AnimationSpecialAspectConfig : AspectConfigBase<IAnimationSpecialAspect, AnimationSpecialAspect>
    {
    }
}
