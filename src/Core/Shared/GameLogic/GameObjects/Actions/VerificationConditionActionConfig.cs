/*
 * Chooses between two action lists based on conditions checked against a caster and a target, each
 * resolved from the process context through its own sifter. If every condition yields
 * AllStateResult, the main ActionConfigs run in array order; otherwise the
 * AlternativeActionConfigs run. Both lists receive the original process context, not the resolved
 * objects.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    [Serializable]
    [SerializeConfigInfo("Конфиг проверяет условия, при выполнении которых, вызывает действия")]
    [ItsCreateIGameObject]
    public class VerificationConditionActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("Conditions", "Список кондишенов, которым необходимо выполниться чтобы продвигаться дальше")]
        public ConditionConfig[] Conditions;

        [SerializeField]
        [SerializeFieldName("TargetObject", "Объект, который является таргетом")]
        public ContextSiftterIGameObjectConfig TargetObject;

        [SerializeField]
        [SerializeFieldName("CasterObject", "Объект, на котором проверяются кондишены")]
        public ContextSiftterIGameObjectConfig CasterObject;

        [SerializeField]
        [SerializeFieldName("Condition Actions", "Список действий, которые выполнятся по окончанию валидаций")]
        public ActionConfig[] ActionConfigs;

        [SerializeField]
        [SerializeFieldName("Alternative Actions", "Список действий, которые выполнятся если валидация не будет пройдена")]
        public ActionConfig[] AlternativeActionConfigs;

        [SerializeField]
        [SerializeFieldName("AllStateResult", "Значение результатов, которые должны выполняться на всех кондишенах, чтобы выполнить экшены.")]
        public bool AllStateResult = true;


        public override void Use(ProcessContext processContext)
        {
            //check that all requirements were sucseded
            var allCondition = true; 

            foreach (var condition in Conditions)
            {
                // Both sifters are evaluated again for each condition, and a null sifter field
                // passes null for that argument rather than failing here.
                if (condition.GetCondition(CasterObject?.Evaluate(processContext), TargetObject?.Evaluate(processContext)) != AllStateResult)
                {
                    allCondition = false;
                    // Stopping at the first mismatch leaves later conditions unevaluated once the
                    // outcome is decided; an empty Conditions array keeps allCondition true, so
                    // the main list runs.
                    break; 
                }
            }

            if (allCondition)
            {
                foreach (var action in ActionConfigs)
                {
                    action.Use(processContext);
                }
            }
            else
            {
                foreach (var alternative in AlternativeActionConfigs)
                {
                    alternative.Use(processContext);
                }
            }
            
        }
    }
}
