/*
 * Editable settings asset pairing IMovableAspect with SimpleMovableAspect, which reads it for
 * default speed, position easing and rotation.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityEngine.AI;

namespace Core.Shared.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "SimpleMovableAspect", menuName = "Configs/AspectConfigs/MovableAspectConfigs/SimpleMovableAspect")]
    public partial class SimpleMovableAspectConfig : AspectConfigBase<IMovableAspect, SimpleMovableAspect>
    {
        /// <summary>
        /// Read as Euler degrees per second for constant rotation, or as the up vector for
        /// direction-based rotation.
        /// </summary>
        public Vector3 RotationValue;

        public float DefaultSpeed;
        public float ColliderRadius;
        public float GravityFactor;
        /// <summary>
        /// Above 0, SimpleMovableAspect eases toward its target at this rate per second; at 0 it
        /// snaps.
        /// </summary>
        public float LerpFactor;
        public bool HideOnStay;


        //rotate
        [Header("Rotate (delete soon)")]
        public SimpleMovableRotationType RotationType;
        public bool DoNotStopRotationAtTheEndTasks;

        public SimpleMovableAspectConfig()
        {
            DefaultSpeed = 1f;
            RotationValue = Vector3.zero;
        }
    }
}
