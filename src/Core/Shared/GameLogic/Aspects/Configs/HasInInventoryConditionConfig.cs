/*
 * Condition asset with an ElementId setting. The two-object overload throws, demanding a context,
 * and the context overload returns false for any context and ids.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "HasInInventoryConditionConfig", menuName = "Configs/Condition/HasInInventoryConditionConfig")]
	public class HasInInventoryConditionConfig : ConditionConfig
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
