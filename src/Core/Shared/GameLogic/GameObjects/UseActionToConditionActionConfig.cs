/*
 * Runs a list of actions only when a single condition holds for a caster and a target, each
 * resolved from the process context by its own sifter. The resolved objects are used only by the
 * condition; the actions receive the original process context.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("")]
    public class UseActionToConditionActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("Condition Config", "Условие, при выполнении которого будут useaction")]
        public ConditionConfig ConditionConfig;

        [SerializeField]
        [SerializeFieldName("Target", "объект, с которым будет проверяться кондишен")]
        public ContextSiftterIGameObjectConfig Target;

        [SerializeField]
        [SerializeFieldName("Caster", "Caster, с которым будет проверяться кондишен")]
        public ContextSiftterIGameObjectConfig Caster;

        [SerializeField]
        [SerializeFieldName("Actions", "Действия при выполнении условия")]
        public ActionConfig[] ActionConfigs;

        public override void Use(ProcessContext processContext)
        {
            // Caster and target are evaluated once per call and handed to the condition in that
            // order. When the condition is false, nothing runs, since this config has no
            // alternative list.
            var casterGameObject = Caster.Evaluate(processContext);
            var targetGameObject = Target.Evaluate(processContext);

            if (ConditionConfig.GetCondition(casterGameObject, targetGameObject ))
            {
                foreach (var actionConfig in ActionConfigs)
                {
                    actionConfig.Use(processContext);
                }
            }
        }
    }
}
