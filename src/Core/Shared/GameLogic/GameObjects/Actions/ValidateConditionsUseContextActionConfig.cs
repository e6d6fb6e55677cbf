/*
 * Gates a list of child actions on conditions that are checked directly against the shared process
 * context. Every condition must return exactly AllStateResult; then every child action runs in
 * array order with that same context. An empty Conditions array lets the actions run
 * unconditionally.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    [Serializable]
    [SerializeConfigInfo("Конфиг валидирующий условия, и при их выполнении вызывающий действия")]
    public class ValidateConditionsUseContextActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("Conditions", "Список кондишенов, которым необходимо выполниться чтобы продвигаться дальше")]
        public ConditionConfig[] Conditions;

        [SerializeField]
        [SerializeFieldName("ActionConfigs", "Список действий, которые выполнятся по окончанию валидаций")]
        public ActionConfig[] ActionConfigs;

        [SerializeField]
        [SerializeFieldName("AllStateResult", "Значение результатов, которые должны выполняться на всех кондишенах, чтобы выполнить экшены.")]
        public bool AllStateResult = true;


		public override void Use(ProcessContext processContext)
		{

			//check that all requirements were sucseded
			foreach (var condition in Conditions)
			{
				// Matching AllStateResult rather than true lets the gate demand all-false: with it
				// set to false, a single condition returning true returns early and no action
				// runs.
				if (condition.GetCondition(processContext) != AllStateResult)
				{
					return;
				}
			}

			foreach (var action in ActionConfigs)
			{
				action.Use(processContext);
			}
			return;
		}
	}
	
}
