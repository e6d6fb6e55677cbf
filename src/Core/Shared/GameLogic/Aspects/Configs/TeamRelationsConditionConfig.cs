/*
 * Condition on the team relation between caster and target. The Unknown setting passes every pair,
 * and any other setting defers to TeamRelations.IsValidFor.
 */
using System;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "TeamRelationsConditionConfig", menuName = "Configs/Condition/TeamRelationsConditionConfig")]
	[SerializeConfigInfo("Проверяет отношения для команд, у заданных обьектов")]
	public class TeamRelationsConditionConfig : ConditionConfig
	{
		[SerializeField]
		[SerializeFieldName("Team Relations", "как проверять отношения между командами.")]
		public TeamRelations TeamRelations;

		public override bool GetCondition(IGameObject caster, IGameObject target)
		{	
			// Unknown is checked first, so IsValidFor is never called for it.
			if (TeamRelations == TeamRelations.Unknown || TeamRelations.IsValidFor(caster, target))
			{
				return true;
			}
			
			return false;
		}
	}
}
