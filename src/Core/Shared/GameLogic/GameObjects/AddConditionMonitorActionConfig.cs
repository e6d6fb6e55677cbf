/*
 * Creates a condition monitor owned by an object picked by a sifter and binds a list of actions to
 * it. Use evaluates the owner, creates the monitor, registers the actions with the owner when one
 * exists, and initializes the monitor with the context and string caster/target ids. Optionally it
 * checks the condition at once and runs the actions immediately, removing a one-use monitor before
 * doing so.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Scripts.Core.GameLogic.Aspects.Conditions;
using Shared.UnityHelpers.Collections;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	/// <summary>
	/// -/- Экшен, добавляющий монитор на обьект
	/// </summary>
	[System.Serializable]
	[SerializeConfigInfo("Создаёт монитор. Если Владелец монитора будет уничтожен, то и монитор также.")]
	public class AddConditionMonitorActionConfig : ActionConfig
	{
		/// <summary>
		/// Factory for the monitor. Create receives the evaluated owner, which may be null.
		/// </summary>
		[SerializeField]
		[SerializeFieldName("Monitor Config", "Конфиг создаваемого монитора")]
		public ConditionMonitorConfig ConditionMonitorConfig;

		/// <summary>
		/// The condition value that triggers the actions. Either true or false can be the trigger.
		/// </summary>
		[SerializeField]
		[SerializeFieldName("Invoke Value", "Условие, на которое срабатывает монитор и вызывает Экшены.")]
		public bool ActionsInvokeValue;
		
		/// <summary>
		/// Without this flag, a condition that already holds at creation runs nothing until the
		/// monitor next fires.
		/// </summary>
		[SerializeField]
		[SerializeFieldName("Check Value", "выставить если: Нужно проверять монитор на актуальное значение, сразу же после его создания, иначе проверка будет только при ближайшем срабатывании монитора")]
		public bool CheckValueAfterCreation;
		
		[SerializeField]
		[SerializeFieldName("Actions", "Действия при выполнении условия")]
		public ActionConfig[] ActionConfigs;

		/// <summary>
		/// When set, the monitor is removed after its first triggering, including a trigger from
		/// the immediate check.
		/// </summary>
		[SerializeField]
		[SerializeFieldName("Only One Use", "Монитор сработает только один раз!")]
		public bool OnlyOneUse;

		[SerializeField]
		[SerializeFieldName("Siftter - MonitorOwner", "Определяет кто владелец монитора, если обьект будет уничтожен, то и монитор так же")]
		public ContextSiftterIGameObjectConfig TargetObject;
		
		/// <summary>
		/// Passed to Initialize as a string, e.g. 7 becomes "7".
		/// </summary>
		[SerializeField]
		[SerializeFieldName("Caster", "Caster в мониторе")]
		[ShowObjectId]
		public int MonitorsCasterId;
		
		[SerializeField]
		[SerializeFieldName("Target", "Target в мониторе")]
		[ShowObjectId]
		public int MonitorsTargetId;
		
		/// <inheritdoc />
		public override void Use(ProcessContext processContext)
		{
			// TargetObject is dereferenced directly, so it must be assigned. Its result, the
			// owner, may be null.
			var target = TargetObject.Evaluate(processContext);

			var monitor = ConditionMonitorConfig.Create(target);
		
			// Copied into an IAction list because that is the type AddConditionMonitorActions and
			// the immediate loop below take. ActionConfigs itself must not be null.
			List<IAction> actions = new List<IAction>();
			foreach (var actionConfig in ActionConfigs)
				actions.Add(actionConfig);
		
			// With no owner the monitor is never registered, so only the immediate check below can
			// run the actions.
			if (target != null)
				target.AddConditionMonitorActions(monitor, actions, ActionsInvokeValue, OnlyOneUse);
			
			// Initialization comes after registration, so the monitor already has its context and
			// ids when GetCondition is queried.
			monitor.Initialize(processContext, MonitorsCasterId.ToString(), MonitorsTargetId.ToString());
			// Example: CheckValueAfterCreation true, ActionsInvokeValue false and current
			// condition false means the actions run now. A current condition of true means they
			// wait for the monitor.
			if (CheckValueAfterCreation && monitor.GetCondition() == ActionsInvokeValue)
			{
				// Removed before the actions run, so the same condition cannot fire the one-use
				// monitor a second time.
				if (OnlyOneUse)
				{
					target?.RemoveConditionMonitor(monitor);
				}
				foreach (var action in actions)
					action.Use(processContext);
			}
		}
	}
}
