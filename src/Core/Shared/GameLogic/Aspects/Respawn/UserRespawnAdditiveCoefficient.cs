/*
 * Asset base for an additive respawn-time term: CalculateAddition returns 0 unless every
 * configured condition holds for owner and target, and otherwise hands off to the virtual
 * implementation.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.Respawn;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Respawn
{
    [System.Serializable]
    public class UserRespawnAdditiveCoefficient: ScriptableObject
    {
        [SerializeField]
        protected ConditionConfig[] Conditions;

        /// <summary>
        /// A null or empty Conditions array passes, and the first failing condition returns 0 at
        /// once; target reaches only the conditions, not the implementation.
        /// </summary>
        public float CalculateAddition(IGameObject owner, float baseValue, IGameObject target = null)
        {
            if (Conditions != null && Conditions.Length > 0)
            {
                foreach (var condition in Conditions)
                {
                    if (!condition.GetCondition(owner, target))
                        return 0;
                }   
            }
            return CalculateAdditionImplementation(owner, baseValue);
        }

        /// <summary>
        /// Returns 0 unless overridden.
        /// </summary>
        protected virtual float CalculateAdditionImplementation(IGameObject owner, float baseValue)
        {
            return default;
        }
    }
}
