/*
 * Conditions that may stop a skill cast, numbered 0 to 2.
 */
using System;

namespace Core.Shared.GameLogic.GameObjects.CastSkills
{
	[Serializable]
	public enum StoppingConditionsInCast
	{
		StopCasteForShooting = 0,
		StopCastForMovement  = 1,
		StopForCastNewSkill  = 2,
	}
}
