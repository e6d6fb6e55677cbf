/*
 * Monitor config whose default check, used when Conditions is empty, is the target's
 * IDeathAspect.IsDead. Create builds a DeathConditionMonitor from this config.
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
	/// Проверяет смерть!
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "LifeTimeConditionMonitorConfig", menuName = "Configs/ConditionMonitors/DeathConditionConditionMonitorConfig")]
	[SerializeConfigInfo("Монитор без кондишенов, будет проверять на смерть Target.")]
	public class DeathConditionMonitorConfig : ConditionMonitorConfig
	{
		public override bool GetDefaultCondition(IGameObject caster, IGameObject target)
		{
			// A null target, or a target with no active IDeathAspect, counts as not dead.
			var deathAspect = target == null ? null : target.GetActiveAspect<IDeathAspect>();
			if (deathAspect == null)
			{
				return false;
			}

			return deathAspect.IsDead;
		}

		public override IConditionMonitor Create(IGameObject owner)
		{
			return new DeathConditionMonitor(this);
		}
	}
}
