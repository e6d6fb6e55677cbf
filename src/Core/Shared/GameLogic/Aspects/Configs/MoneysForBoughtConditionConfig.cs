/*
 * Condition asset that names a price entry through ContextPriceName. The two-object overload
 * throws because the check needs a ProcessContext, and the context overload returns false for any
 * context and ids.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "MoneysForBoughtConditionConfig", menuName = "Configs/Condition/MoneysForBoughtConditionConfig")]
	public class MoneysForBoughtConditionConfig : ConditionConfig
	{
		[SerializeField] public string ContextPriceName;
		
		public override bool GetCondition(IGameObject owner, IGameObject target)
		{
			throw new Exception("We can't figure condition does owner able to buy object without context!!!");
		}

		public override bool GetCondition(ProcessContext context, string casterId, string targetId)
		{
			return false;
		}
	}
}
