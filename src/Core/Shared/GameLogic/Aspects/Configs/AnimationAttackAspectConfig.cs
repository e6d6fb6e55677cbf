using System;
using Core.GameLogic.Aspects;
using Core.Visual.Animations;
using Shared.Core.PlayerGuns;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Editor asset that configures an AnimationAttackAspect: the attack clips for each gun snatch
    /// type, with a default set for the others.
    /// </summary>
    [CreateAssetMenu(fileName = "AnimationAttackAspect",
        menuName = "Configs/AspectConfigs/AnimationAspectConfigs/AnimationAttackAspect")]
    [Serializable]
    public class AnimationAttackAspectConfig : AspectConfigBase<IAnimationAttackAspect, AnimationAttackAspect>
    {
        public AttackAnimationsSet DefaultAnimationSet = new AttackAnimationsSet();

        public SnatchTypeAttackAnimationsSet[] SnatchTypeAnimationSets = new SnatchTypeAttackAnimationsSet[0];

        /// <summary>
        /// The set for the snatch type, or the default set when there is none for it.
        /// </summary>
        public AttackAnimationsSet GetAnimationsSet(GunAnimationSnatchType snatchType)
        {
            foreach (var snatchTypeSet in SnatchTypeAnimationSets)
            {
                if (snatchTypeSet.SnatchType == snatchType && snatchTypeSet.AnimationsSet != null)
                {
                    return snatchTypeSet.AnimationsSet;
                }
            }

            return DefaultAnimationSet;
        }

        [Serializable]
        public class SnatchTypeAttackAnimationsSet
        {
            public GunAnimationSnatchType SnatchType;
            public AttackAnimationsSet AnimationsSet;
        }
    }
}
