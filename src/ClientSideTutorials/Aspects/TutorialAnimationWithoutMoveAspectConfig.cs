/*
 * Holds the asset settings for the tutorial swing animation and binds IAnimationMoveAspect to
 * TutorialAnimationWithoutMoveAspect.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialAnimationWithoutMoveAspectConfig", menuName = "Configs/AspectConfigs/AnimationAspectConfigs/TutorialAnimationWithoutMoveAspectConfig")]
    public class TutorialAnimationWithoutMoveAspectConfig : AspectConfigBase<IAnimationMoveAspect, TutorialAnimationWithoutMoveAspect>
    {
        /// <summary>
        /// x goes to RotateAngle while the angle shrinks, y while it grows.
        /// </summary>
        public Vector2 RotationAngles;
        public bool IsAnimateVertical;
        /// <summary>
        /// When false, CalculateDirection returns the flat owner direction with no swing.
        /// </summary>
        [SerializeField] public bool RotateWhileNotShooting = true;
        /// <summary>
        /// Degrees per second, returned by RotationSpeed() and used to ease the angle back to zero.
        /// </summary>
        public float RotationSpeed = 25f;
    }
}
