using System;
using Core.GameLogic.Aspects;
using Shared.Core.PlayerGuns;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Editor asset that configures an AnimationMove2DAspect: the idle and walk clips for each gun
    /// snatch type, with a default set for the others.
    /// </summary>
    [CreateAssetMenu(fileName = "AnimationMove2DAspect",
        menuName = "Configs/AspectConfigs/AnimationAspectConfigs/AnimationMove2DAspect")]
    [Serializable]
    public class AnimationMove2DAspectConfig : AspectConfigBase<IAnimationMoveAspect, AnimationMove2DAspect>
    {
        /// <summary>
        /// When set, the walk direction is the one the unit really moves in rather than the one it
        /// faces.
        /// </summary>
        public bool UseRealMovingDirection;

        public Move2DAnimationsSet DefaultAnimationSet;

        public SnatchTypeMove2DAnimationsSet[] SnatchTypeAnimationSets = new SnatchTypeMove2DAnimationsSet[0];

        /// <summary>
        /// The set for the snatch type, or the default set when there is none for it.
        /// </summary>
        public Move2DAnimationsSet GetMove2DAnimationsSet(GunAnimationSnatchType snatchType)
        {
            foreach (var snatchTypeSet in SnatchTypeAnimationSets)
            {
                if (snatchTypeSet.SnatchType == snatchType)
                {
                    return snatchTypeSet.AnimationsSet;
                }
            }

            return DefaultAnimationSet;
        }

        /// <summary>
        /// Idle and four walk clips; TargetMovementSpeed is the speed at which the walk clips play
        /// at normal rate.
        /// </summary>
        [Serializable]
        public struct Move2DAnimationsSet
        {
            public AnimationClip IdleClip;
            public AnimationClip ForwardClip;
            public AnimationClip BackClip;
            public AnimationClip RightClip;
            public AnimationClip LeftClip;
            public float TargetMovementSpeed;
        }

        [Serializable]
        public struct SnatchTypeMove2DAnimationsSet
        {
            public GunAnimationSnatchType SnatchType;
            public Move2DAnimationsSet AnimationsSet;
        }
    }
}
