/*
 * ScriptableObject asset holding two layer masks, one for firing raycasts and one for ground
 * detection in movement, exposed as raw int bitmasks.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.AI;

namespace Shared.UnityHelpers
{
    [Serializable]
    [CreateAssetMenu(fileName = "RaycastHelperConfig", menuName = "Configs/OtherConfigs/RaycastHelperConfig")]
    public class RaycastHelperConfig : ScriptableObject
    {
        [Tooltip("Базовая маска для стрельбы рейкастами.")]
        [SerializeField]
        [UsedImplicitly]
        private LayerMask fireBaseMask;

        [SerializeField]
        [Tooltip("Маска для мувемента, определения земли.")]
        [UsedImplicitly]
        private LayerMask movementGrowndMask;

        /// <summary>
        /// LayerMask.value is the bit field itself, one bit per layer, which is the form Physics
        /// raycast methods take as their layerMask argument.
        /// </summary>
        public int FireBaseMask
        {
            get
            {
                return fireBaseMask.value;
            }
        }
        
        public int MovementGrowndMask
        {
            get
            {
                return movementGrowndMask.value;
            }
        }
    }
}
