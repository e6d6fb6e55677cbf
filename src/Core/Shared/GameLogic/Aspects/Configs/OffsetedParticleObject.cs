/*
 * Serializable recipe for spawning a particle effect at a transform: a particle config plus
 * position and rotation offsets and a rotation mode. CreateParticles computes a world position and
 * rotation and hands both, with the user id, to ParticlesConfig.SimpleCreateParticleObject.
 */
using Core.Shared.Visual.Particles;
using Core.Visual.Particles;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [System.Serializable]
    public partial class OffsetedParticleObject
    {
        public Vector3 CustomPositionOffset;
        public Vector3 CustomRotationOffset;

        [SerializeField]
        [FormerlySerializedAs("OnDeathParticle")]
        public ParticleConfig ParticlesConfig;
        public RotationType CustomRotationType;

        public IParticleObject CreateParticles(Transform transform, short userId)
        {
            // A missing config logs an error and returns null, so callers must accept a null
            // result.
            if (ParticlesConfig == null)
            {
                Debug.LogErrorVisuals($"Нулевой партикл конфиг в хер пойми ком. Трансформ: {transform?.name}");
                return null;
            }

            return ParticlesConfig.SimpleCreateParticleObject(GetPosition(transform), GetRotation(transform), userId);
        }

        private Vector3 GetPosition(Transform transform)
        {
            // The offset is added in world space and does not turn with the transform.
            return transform.position + CustomPositionOffset;
        }

        private Quaternion GetRotation(Transform transform)
        {
            switch (CustomRotationType)
            {
                case RotationType.ABSOLUTE:
                    return Quaternion.Euler(CustomRotationOffset);
                // Uses local, not world, Euler angles. For example, local (0,90,0) plus offset
                // (0,45,0) gives (0,135,0).
                case RotationType.RELATIVE:
                    return Quaternion.Euler(transform.localEulerAngles + CustomRotationOffset);
                // Any other value, such as one cast from an int, gives no rotation.
                default:
                    return Quaternion.identity;
            }
        }

        public enum RotationType
        {
            RELATIVE,
            /// <summary>
            /// RELATIVE is 0, so a field that was never set reads as RELATIVE.
            /// </summary>
            ABSOLUTE = 10
        }
    }
}
