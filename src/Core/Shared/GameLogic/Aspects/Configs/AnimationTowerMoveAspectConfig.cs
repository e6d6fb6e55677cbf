using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Editor asset that configures an AnimationTowerMoveAspect: its idle and turn clips and how
    /// the tower turns.
    /// </summary>
    [CreateAssetMenu(fileName = "AnimationTowerMoveAspect",
        menuName = "Configs/AspectConfigs/AnimationAspectConfigs/AnimationTowerMoveAspect")]
    [Serializable]
    public class AnimationTowerMoveAspectConfig : AspectConfigBase<IAnimationMoveAspect, AnimationTowerMoveAspect>
    {
        public AnimationMove2DAspectConfig.Move2DAnimationsSet DefaultAnimationSet;

        [SerializeField]
        public bool RotateWhileNotShooting = true;

        public Vector2 RotationAngles;

        public float RotationSpeed = 25.0f;

        public bool IsAnimateVertical;
    }
}
