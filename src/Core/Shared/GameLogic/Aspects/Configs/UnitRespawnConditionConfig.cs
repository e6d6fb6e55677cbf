/*
 * Condition that reports whether the caster's user object is currently respawning its unit, read
 * from that user's IUnitRespawnControlAspect.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	/// <summary>
	///
	/// Проверяет респавнится ли данный юнит. 
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "UnitRespawnCondition", menuName = "Configs/Condition/UnitRespawnCondition")]
	[SerializeConfigInfo("Проверяет для Caster-а респавнится ли подконтрольный юнит данного юзера. True - если респавнится.")]
	public class UnitRespawnConditionConfig : ConditionConfig
	{
		public override bool GetCondition(IGameObject caster, IGameObject target)
		{
			// A null caster, or a caster with no user object, gives false.
			if (caster == null)
			{
				return false;
			}
			
			var user = caster.GetUserObject();
			if (user == null)
			{
				return false;
			}

			// The user object is expected to carry this aspect, since IsRespawning is read without
			// a null check.
			var respawnControl = user.GetActiveAspect<IUnitRespawnControlAspect>();
			return respawnControl.IsRespawning;
		}
	}
}
