/*
 * Condition that is true when a live target is within Radius of a live caster.
 */
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "TargetOnRadiusConditionConfig", menuName = "Configs/Condition/TargetOnRadiusConditionConfig")]
    [System.Serializable]
    [SerializeConfigInfo("Определяет, что цель находится в радиусе")]
    public class TargetOnRadiusConditionConfig : ConditionConfig
    {
        public float Radius = 5;

        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            // A missing or destroyed caster or target gives false.
            if(caster == null || caster.IsDestroyed
               || target == null || target.IsDestroyed)
            {
                return false;
            }
            
            // Uses the full 3D distance and an inclusive bound. With Radius 5, a target exactly 5
            // units away passes, and one 5.01 units away fails.
            return Vector3.Distance(caster.Position, target.Position) <= Radius;
        }
    }
}
