/*
 * Config for a condition monitor tied to fire input. GetDefaultCondition reads the target's
 * control aspect, and Create builds a ChangeFireInputConditionMonitor that receives this config.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "ChangeFireInputConditionMonitorConfig", menuName = "Configs/ConditionMonitors/ChangeFireInputConditionMonitorConfig")]
    [System.Serializable]
    [SerializeConfigInfo("Монитор который отслеживает состояние инпута стрельбы")]
    public class ChangeFireInputConditionMonitorConfig : ConditionMonitorConfig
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

            return control.HasFireInput;
        }

        public override IConditionMonitor Create(IGameObject owner)
        {
            // Each call creates a new monitor that shares this config instance, and the owner
            // argument is not passed on.
            return new ChangeFireInputConditionMonitor(this);
        }
    }
}
