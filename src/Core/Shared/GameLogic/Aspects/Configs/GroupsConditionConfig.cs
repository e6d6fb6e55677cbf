/*
 * Condition on the target's groups: the target must belong to at least one IncludeGroups group and
 * to none of the ExcludeGroups groups. Either config can be left unset to skip its check, and the
 * caster is never consulted.
 */
using System;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	/// <summary>
	/// Данный Кондишен проверяет попадает ли "GameObject-target" под группы
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "GroupsConditionConfig", menuName = "Configs/Condition/GroupsConditionConfig")]
	[SerializeConfigInfo("Проверяет соответсвие некоторым группам для Target-а")]
	public class GroupsConditionConfig : ConditionConfig
	{
		[SerializeField]
		[SerializeFieldName("Include Groups", "Фильтр(список) групп которые надо учитывать. Для Target-а!\nЕсли нужно для caster-а, то пинайте программистов")]
		public TargetingGroupsConfig IncludeGroups;

		[SerializeField]
		[SerializeFieldName("Exclude Groups", "Фильтр(список) групп которые надо исключать. Для Target-а!\nЕсли нужно для caster-а, то пинайте программистов")]
		public TargetingGroupsConfig ExcludeGroups;

		public override bool GetCondition(IGameObject caster, IGameObject target)
		{
			// With neither config set, the condition passes for any target, including null.
			// Example: with include {A} and exclude {B}, a target in {A, B} passes the include
			// step and fails the exclude step, so the result is false.
			if (IncludeGroups != null || ExcludeGroups != null)
			{
				if (IncludeGroups != null && HasGroup(IncludeGroups, target) == false)
				{
					return false;
				}

				if (ExcludeGroups != null && HasGroup(ExcludeGroups, target))
				{
					return false;
				}
			}

			return true;
		}

		private bool HasGroup(TargetingGroupsConfig targetingGroups,IGameObject obj)
		{
			//если список пустой то всегда true
			if (targetingGroups == null) return true;
			// A null target matches no group, so it fails an include check and passes an exclude
			// check.
			if (obj == null) return false;

			return targetingGroups.ContainsAny(obj.GetGroups);
		}
	}
}
