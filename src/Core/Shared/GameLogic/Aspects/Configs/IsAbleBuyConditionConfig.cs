/*
 * Condition asset keyed by an ElementId. Calling it with only a caster and target throws an
 * exception that demands a context, and the context overload returns false for any input.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "IsAbleBuyConditionConfig", menuName = "Configs/Condition/IsAbleBuyConditionConfig")]
	public class IsAbleBuyConditionConfig : ConditionConfig
	{
		[SerializeField] public string ElementId;
		
		public override bool GetCondition(IGameObject owner, IGameObject target)
		{
			throw new Exception("We can't validate this condition without context!!!");
		}

		public override bool GetCondition(ProcessContext context, string casterId, string targetId)
		{
			return false;
		}
	}
}
