using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Editor asset that configures an AnimationMove1DAspect, which drives one speed parameter.
    /// </summary>
    [CreateAssetMenu(fileName = "AnimationMove1DAspect",
        menuName = "Configs/AspectConfigs/AnimationAspectConfigs/AnimationMove1DAspect")]
    [Serializable]
    public class AnimationMove1DAspectConfig : AspectConfigBase<IAnimationMoveAspect, AnimationMove1DAspect>
    {
        public Move1DAnimationsSet DefaultAnimationSet = new Move1DAnimationsSet();

        /// <summary>
        /// The distance walked in a frame times MovementSpeedModificator gives the speed, clamped
        /// to VelocitySpeed for the velocity parameter and to AnimationSpeed for the magnitude.
        /// </summary>
        [Serializable]
        public class Move1DAnimationsSet
        {
            public float MovementSpeedModificator = 1f;
            public Vector2 VelocitySpeed = new Vector2(0f, 1f);
            public Vector2 AnimationSpeed = new Vector2(0f, 1f);
        }
    }
}
