/*
 * Condition asset that carries a float Comparison setting; its GetCondition returns false for
 * every caster and target, null included.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	/// <summary>
	///  Проверяет сколько осталось жить юниту
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "LifeTimeConditionConfig", menuName = "Configs/Condition/LifeTimeConditionConfig")]
	[SerializeConfigInfo(" проверяет время жизни объекта")]
	public class LifeTimeConditionConfig : ConditionConfig
	{
		[SerializeField]
		[SerializeFieldName("Comparison", " Тип сравнения")]
		public ComparisonFloat Comparison;

		public override bool GetCondition(IGameObject owner, IGameObject target)
		{
			return false;
		}
	}
}
