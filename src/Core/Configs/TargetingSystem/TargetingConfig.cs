/*
 * Holds the tuning data for choosing targets as a Unity asset: weights per targeting group,
 * excluded groups and conditions, search geometry, a fog-of-war flag and auto-aim health
 * coefficients. Its only logic is IsValidFor. IsValidFor checks the team relation between an owner
 * and a target.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.TargetingSystem;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Configs.TargetingSystem
{
	[CreateAssetMenu(fileName = "Targeting", menuName = "Configs/Targeting/Targeting")]
	[Serializable]
	public class TargetingConfig : ScriptableObject
	{
		[Header("Targeting Group Priorities")]
		public TargetingGroupPriority[] TargetingGroupPriorities;
		public float NotFoundGroupPriority;

		[Header("Excluded groups and conditions")]
		public TargetingGroupsConfig[] ExcludedTargetingGroup;
		public ConditionConfig[] TargetingExcludingConditions;

		public TargetingRaycastType RaycastType;
		public TeamRelations TargetingTeam;
		/// <summary>
		/// A newly created asset starts with a search range whose BaseValue is 10.
		/// </summary>
		public ComplexFloatData SearchRange = new ComplexFloatData(){BaseValue = 10.0f};
		public float TargetSearchingAngle;
		public bool ValidateFogOfWar = true;

		[Header("Additional parameters")]
		public float LastTargetExtraCoefficient;

		[Header("Health coefficients parameters")]
		public float AutoAimingHealthTopLimit = 0.5f;
		public float AutoAimingHealthBottomLimit = 0.1f;
		public float AutoAimingHealthCoefficient = 0.25f;

		/// <summary>
		/// Returns exactly what TargetingTeam.IsValidFor reports. The exclusions, range, angle and
		/// fog-of-war fields are not consulted here.
		/// </summary>
		public bool IsValidFor(IGameObject owner, IGameObject target)
		{
			if (!TargetingTeam.IsValidFor(owner, target))
				return false;

			return true;
		}
	}
}
