/*
 * Condition that is true only when the caster's fire control aspect currently holds the given
 * target as its active target.
 */
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "AttackTargetConditionConfig", menuName = "Configs/Condition/AttackTargetConditionConfig")]
    [System.Serializable]
    [SerializeConfigInfo("Определяет, является ли текущая цель под нашей атакой")]
    public class AttackTargetConditionConfig : ConditionConfig
    {
        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            // A missing or destroyed caster or target gives false before any aspect is queried.
            if(caster == null || caster.IsDestroyed
               || target == null || target.IsDestroyed)
            {
                return false;
            }

            IFireControlAspect fireControlAspect = caster?.GetActiveAspect<IFireControlAspect>();

            // Both a missing fire control aspect and a missing active target lead to false.
            if (fireControlAspect?.CurrentActiveTarget == null)
            {
                return false;
            }

            // Compares the underlying Unity game objects, so two different IGameObject wrappers of
            // the same object still match.
            return fireControlAspect.CurrentActiveTarget.gameObject == target.gameObject;
        }
    }
}
