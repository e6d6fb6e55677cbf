/*
 * Condition that compares the target's current health, read from its active IHealthAspect, with
 * ComparisonHealth. It returns false when the target is null or has no such aspect.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "HealthValueConditionConfig", menuName = "Configs/Condition/HealthValueConditionConfig")]
	public class HealthValueConditionConfig : ConditionConfig
	{
		[SerializeField] public ComparisonFloat ComparisonHealth;

		public override bool GetCondition(IGameObject owner, IGameObject target)
		{
			IHealthAspect health = target == null ? null : target.GetActiveAspect<IHealthAspect>();
			if (health != null)
			{
				// Example: {LessOrEqual, 0} passes once health reaches 0 or drops below it.
				return ComparisonHealth.Compare(health.CurrentHealth);
			}

			return false;
		}
	}
}
