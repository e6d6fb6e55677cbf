/*
 * Settings asset for the AnimationWithoutMoveAspect component, which the base Create finds and
 * initializes on the owner. Its fields control rotation.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "AnimationWithoutMoveAspect",
        menuName = "Configs/AspectConfigs/AnimationAspectConfigs/AnimationWithoutMoveAspect")]
    [System.Serializable]
    public class AnimationWithoutMoveAspectConfig : AspectConfigBase<IAnimationMoveAspect, AnimationWithoutMoveAspect>
    {
        [SerializeField]
        public bool RotateWhileNotShooting = true;

        /// <summary>
        /// Serialized by Unity even though it has no attribute, because it is a public field.
        /// </summary>
        public Vector2 RotationAngles;

        /// <summary>
        /// Defaults to 25 unless the asset overrides it.
        /// </summary>
        public float RotationSpeed = 25.0f;
        
        public bool IsAnimateVertical;
    }
}
