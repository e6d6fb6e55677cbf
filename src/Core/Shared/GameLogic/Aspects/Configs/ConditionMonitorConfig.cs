/*
 * Base asset for condition monitors, which creates a monitor through Config.Create and evaluates
 * its Conditions list as a logical And. When the list is empty, GetDefaultCondition decides
 * instead. That method returns true here and is overridden by monitor configs such as the death
 * and destroy ones to supply their built-in check.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	/// <summary>
	/// Этот конфиг объект описывает условие
	/// их можно комбинировать через иерархию           
	/// </summary>
	[Serializable]
	public abstract class ConditionMonitorConfig : Config<IConditionMonitor, IGameObject>
	{
		[UnityEngine.SerializeField]
		[SerializeFieldName("Conditions", "Условия которые будут проверяться монитором, слаживаются через &&(И)")]
		public ConditionConfig[] Conditions;

		[SerializeFieldName("React On All Updates!", "Монитор будет вызывать калбек на изменение, вне зависимости от того были они или нет\nт.е. на каждом свом апдейте(что зависит от типа. полезно когда нужно реагировать на события, а не условия)")]
		[UnityEngine.SerializeField]
		public bool ReactOnAllUpdates;		

		public bool GetCondition(IGameObject caster, IGameObject target)
		{
			//если кондишены пустые, то берем дефолтную реализацию кондишенов.
			if (Conditions.Length == 0)
			{
				return GetDefaultCondition(caster, target);
			}
			
			foreach (var config in Conditions)
			{
				if (config.GetCondition(caster, target) == false)
				{
					return false;
				}
			}

			return true;
		}

		public virtual bool GetDefaultCondition(IGameObject caster, IGameObject target)
		{
			return true;
		}

		/// <summary>
		/// Uses the same id lookup as ConditionConfig's context overload, but is not virtual.
		/// </summary>
		public bool GetCondition(ProcessContext context, string casterId, string targetId)
		{
			IGameObject caster = context.Get<IGameObject>(casterId);
			IGameObject target = context.Get<IGameObject>(targetId);
			return GetCondition(caster, target);
		}
	}
}
