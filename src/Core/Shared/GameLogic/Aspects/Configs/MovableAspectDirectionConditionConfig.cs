/*
 * Condition that looks up the target's IMovableAspect and returns false whether or not the aspect
 * is found.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "MovableAspectDirectionConditionConfig", menuName = "Configs/Condition/MovableAspectDirectionConditionConfig")]
	[SerializeConfigInfo("Проверяем стоит ли чар на месте")]
	public class MovableAspectDirectionConditionConfig : ConditionConfig
	{

		public override bool GetCondition(IGameObject caster, IGameObject target)
		{
			// The target is dereferenced directly, so it must not be null.
			var movableAspect = target.GetActiveAspect<IMovableAspect>();
			if (movableAspect == null)
			{
				return false;
			}

			return false;
		}
	}
}
