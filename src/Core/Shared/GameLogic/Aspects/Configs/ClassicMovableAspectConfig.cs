/*
 * Holds the editable settings asset that pairs IMovableAspect with ClassicMovableAspect. It stores
 * rotation speed, a movement speed whose base defaults to 3, the NavMesh stopping distance and
 * sampling range, and animation sets, each stored under a string key.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.Visual.Particles;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "ClassicMovableAspect",
        menuName = "Configs/AspectConfigs/MovableAspectConfigs/ClassicMovableAspect")]
    public class ClassicMovableAspectConfig : AspectConfigBase<IMovableAspect, ClassicMovableAspect>
    {
        [SerializeField] public float MovementRotationSpeed;
        [SerializeField] public ComplexFloatData MovementSpeed = new ComplexFloatData
        {
            BaseValue = 3
        };
        [SerializeField] public float NavMeshStoppingDistance = 1f;
        [SerializeField] public float NavMeshMaxSampleRange = 5f;
        /// <summary>
        /// Starts as an empty array rather than null, so a newly created asset has no custom
        /// animations.
        /// </summary>
        [SerializeField] public CustomAnimation[] CustomAnimationsSet = new CustomAnimation[0];
        
        [Serializable]
        public struct CustomAnimation
        {
            public string Key;
            public SimpleAnimationsSetConfig AnimationSet;
        }
    }
}
