/*
 * Monitor config whose default check, used when Conditions is empty, is the target's IsDestroyed
 * flag, with false for a null target. Create builds a DestroyConditionMonitor from this config.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	/// <summary>
	/// Проверяет уничтожение объекта!
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "DestroyConditionMonitorConfig", menuName = "Configs/ConditionMonitors/DestroyConditionMonitorConfig")]
	[SerializeConfigInfo("Монитор без кондишенов, будет проверять на смерть Target.")]
	public class DestroyConditionMonitorConfig : ConditionMonitorConfig
	{
		/// <summary>
		/// Overrides the base default of true, so an empty Conditions list no longer passes
		/// unconditionally.
		/// </summary>
		public override bool GetDefaultCondition(IGameObject caster, IGameObject target)
		{
			if (target == null)
			{
				return false;
			}
			return target.IsDestroyed;
		}

		public override IConditionMonitor Create(IGameObject owner)
		{
			return new DestroyConditionMonitor(this);
		}
	}
}
