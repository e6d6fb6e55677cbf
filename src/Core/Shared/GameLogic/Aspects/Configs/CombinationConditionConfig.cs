/*
 * Combines the results of a list of child conditions with And, or with Or for any other
 * CombinationType. The children are evaluated in order, and evaluation stops at the first result
 * that decides the outcome.
 */
using System;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{

	/// <summary>
	/// Кондишен  проверяет группу других кондишнов
	/// </summary>
	[Serializable]
	[SerializeConfigInfo("Проверяет группу кондишенов")]
	[CreateAssetMenu(fileName = "CombinationConditionConfig", menuName = "Configs/Condition/CombinationConditionConfig")]
	public class CombinationConditionConfig : ConditionConfig
	{
		[SerializeField]
		[SerializeFieldName("Conditions", "Кондишены которые надо проверить")]
		public ConditionConfig[] Configs;

		[SerializeField]
		[SerializeFieldName("CombinationType", "Определяет как логически складывается результат группы")]
		public ConditionsCombinationType CombinationType;

		public override bool GetCondition(IGameObject caster, IGameObject target)
		{
			// Example: And over [true, false, true] returns false at index 1 without calling the
			// third condition. An empty array returns true for And and false otherwise.
			for (int i = 0; i < Configs.Length; i++)
			{
				var condition = Configs[i];
				if (CombinationType == ConditionsCombinationType.And)
				{
					if (condition.GetCondition(caster, target) == false)
					{
						return false;
					}
				}
				else
				{
					if (condition.GetCondition(caster, target))
					{
						return true;
					}
				}
			}

			return CombinationType == ConditionsCombinationType.And ? true : false;
		}
	}
}
