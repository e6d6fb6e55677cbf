/*
 * Base asset for conditions. Subclasses implement the two-object check, and the context overloads
 * look up the caster and target by id in a ProcessContext before delegating to that check.
 */
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	public abstract class ConditionConfig : ScriptableObject, ICondition
	{

		public abstract bool GetCondition(IGameObject caster, IGameObject target);

		public virtual bool GetCondition(ProcessContext context, string casterId, string targetId)
		{
			IGameObject caster = context.Get<IGameObject>(casterId);
			IGameObject target = context.Get<IGameObject>(targetId);
			return GetCondition(caster, target);
		}

		public virtual bool GetCondition(ProcessContext context)
		{
			// Passes string.Empty for both ids and leaves the lookup to ProcessContext.
			return GetCondition(context, string.Empty, string.Empty);
		}
		
	}
}
