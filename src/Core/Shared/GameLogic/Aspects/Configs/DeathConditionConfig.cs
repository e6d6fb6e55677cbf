/*
 * Condition that is true only when the target has an active DeathAspect reporting IsDead. A null
 * target or a target without that aspect gives false.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "DeathConditionConfig", menuName = "Configs/Condition/DeathConditionConfig")]
	[SerializeConfigInfo("Проверяет на смерть Target.")]
	public class DeathConditionConfig : ConditionConfig
	{
		public override bool GetCondition(IGameObject caster, IGameObject target)
		{
			// Looks up the concrete DeathAspect type, whereas DeathConditionMonitorConfig looks up
			// IDeathAspect.
			var deathAspect = target == null ? null : target.GetActiveAspect<DeathAspect>();
			if (deathAspect == null)
			{
				return false;
			}

			return deathAspect.IsDead;
		}
	}
}
