/*
 * Serializable enums that configure affectors: how affectors combine, their tags, how durations
 * merge, which health value changes, and where created objects are placed.
 */
using System;

namespace Core.Shared.GameLogic.GameObjects
{
	[Serializable]
	public enum AffectorCombinationType
	{
		JustAdd = 0,
		LeaveNewest = 20,
		LeaveOldest,
		Stack = 30
	}

	[Serializable]
	public enum AffectorTag
	{
		Negative = 0,
		Positive,
		Passive = 10,
		Morph = 20
	}

	[Serializable]
	public enum AffectorTimeCombinationType
	{
		DoNothing,
		/// <summary>
		/// Values are spaced by 10, so DoNothing (0) is the default.
		/// </summary>
		BigestTime = 10,
		SummTime = 20,
		SetNewestTime = 30,
		SetOldestTime = 40
	}

	public enum ChangeHealth
	{
		MaxHealth,
		ExtraHealth,
	}

	[Serializable]
	public enum CreateObjectPositionType
	{
		OwnerPosition,
		OwnerForwardDistance,
		OwnerMovingDirection,
		OwnerFireDirection,
		OwnerAimTarget,
		OwnerSpawnPosition,
		RandomPointInRadius,
		OwnerCollisionCentre,
		OwnerSkillTargetDirection
	}
}
