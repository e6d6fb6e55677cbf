/*
 * Accepts a target only when it belongs to one of the configured groups and no other user's player
 * stands near it. GetCondition scans every IHealthAspect in the current mode's objects container.
 * It collects owners that pass CheckCondition, are in the Player group, belong to a different user
 * than the caster and lie within Radius of the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	/// <summary>
	/// Проверяет нет ли вокруг других уже выбранных целей.
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "TargetingBarrelConditionConfig", menuName = "Configs/Condition/TargetingBarrelConditionConfig")]
	public class TargetingBarrelConditionConfig : ConditionConfig
	{
		/// <summary>
		/// Resolved from a global static on each access.
		/// </summary>
		private static global::Core.Shared.GameLogic.GameModes.InGameMode ModeData => global::Core.Client.Game.Data.ModeData;

		[SerializeField]
		[SerializeFieldName("TargetingGroupsConfig", "группа которую исключаем до определенного момента")]
		public TargetingGroupsConfig TargetingGroupsConfig;

		[SerializeField]
		[SerializeFieldName("CheckCondition", "добавочное условие, например тима или еще какая хрень")]
		public ConditionConfig CheckCondition;
	
		[SerializeFieldName("Radius", "если есть в этом радиусе враг, то будем ебошить по нему")]
		[SerializeField] public float Radius;
    
		public override bool GetCondition(IGameObject caster, IGameObject target)
		{
			// A target outside every configured group fails at once, without the scan.
			if (CheckGroups(target))
			{
				var result = ModeData.ObjectsContainer.ListOf<IHealthAspect>();
				var neighbors = new List<IHealthAspect>();
				foreach (var healthAspect in result)
				{
					if (CheckCondition.GetCondition(caster, healthAspect.Owner) &&
					    healthAspect.Owner.GetGroups.Contains(ObjectGroup.Player))
					{
						if (caster.UserId.Equals(healthAspect.Owner.UserId) == false)
						{
							if (MathHelper.IsPointInsideDistance2D(target.Position,
								healthAspect.Owner.Position, Radius))
								neighbors.Add(healthAspect);
						}
					}
				}

				// Example: one qualifying player of another user within Radius makes the count 1
				// and the result false; with none, the result is true.
				return neighbors.Count <= 0;
			}

			return false;
		}
    
		private bool CheckGroups(IGameObject target)
		{
			// TargetingGroupsConfig and its Groups must be set. An empty Groups list matches
			// nothing, so GetCondition then returns false.
			return TargetingGroupsConfig.Groups.Any(objectGroup => target.GetGroups.Contains(objectGroup));
		}
	}
}
