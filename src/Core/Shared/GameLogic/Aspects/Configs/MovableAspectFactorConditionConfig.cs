/*
 * Condition that compares the target's movement Factor, read from its IMovableAspect, with
 * ComparisonFactor. It returns false when the aspect is missing.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "MovableAspectFactorConditionConfig", menuName = "Configs/Condition/MovableAspectFactorConditionConfig")]
	public class MovableAspectFactorConditionConfig : ConditionConfig
	{
		[SerializeField]
		public ComparisonFloat ComparisonFactor;


		public override bool GetCondition(IGameObject caster, IGameObject target)
		{
			// Expects a non-null target, because the target is dereferenced without a check.
			var movableAspect = target.GetActiveAspect<IMovableAspect>();
			if (movableAspect == null)
			{
				return false;
			}

			return ComparisonFactor.Compare(movableAspect.Factor);
		}
	}
}
