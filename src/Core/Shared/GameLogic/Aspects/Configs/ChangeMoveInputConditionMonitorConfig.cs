/*
 * Config for a condition monitor tied to move input. GetDefaultCondition reads the target's
 * control aspect, and Create builds a ChangeMoveInputConditionMonitor that receives this config.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "ChangeMoveInputConditionMonitorConfig", menuName = "Configs/ConditionMonitors/ChangeMoveInputConditionMonitorConfig")]
    [System.Serializable]
    [SerializeConfigInfo("Монитор который отслеживает состояние инпута движения")]
    public class ChangeMoveInputConditionMonitorConfig : ConditionMonitorConfig
    {
        public override bool GetDefaultCondition(IGameObject caster, IGameObject target)
        {
            // Reads the target, not the caster. A null target or a target with no active control
            // aspect gives false.
            var control = target?.GetActiveAspect<IControlAspect>();

            if (control == null)
            {
                return false;
            }

            return control.HasMoveInput;
        }
        
        public override IConditionMonitor Create(IGameObject owner)
        {
            // Each call creates a new monitor that shares this config instance, and the owner
            // argument is not passed on.
            return new ChangeMoveInputConditionMonitor(this);
        }
    }
}
