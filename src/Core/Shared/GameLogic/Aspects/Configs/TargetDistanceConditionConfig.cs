/*
 * Condition that is true when the caster and target lie within Delta of each other, as decided by
 * MathHelper.IsPointInsideDistance2D on their positions.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "TargetDistanceConditionConfig", menuName = "Configs/Condition/TargetDistanceConditionConfig")]
	public class TargetDistanceConditionConfig : ConditionConfig
	{
		[SerializeField]
		public float Delta;

		public override bool GetCondition(IGameObject caster, IGameObject target)
		{	
			// Both objects must be non-null, since their positions are read without a check.
			var casterPos = caster.Position;
			var targetPos = target.Position;
			return MathHelper.IsPointInsideDistance2D(casterPos, targetPos, Delta);
		}
	}
}
