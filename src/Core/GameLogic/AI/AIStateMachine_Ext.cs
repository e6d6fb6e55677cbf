/*
 * Partial AI state classes, of which only DMFDominateAIState adds code here: a check of whether
 * any enemy targeting the controlled unit is close enough to hit it.
 */
using global::Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.AI
{
	public  partial class AIStateMachine
	{

	}

	public partial class IdleAIState
	{

	}

	public partial class DMFDominateAIState
	{
		/// <summary>
		/// Walks the current targets in the unit's EnemiesTargetingMeTaskQueue and returns true at
		/// the first one in range; missing task data, or a null or empty target list, gives false.
		/// </summary>
		private bool UnderEnemyFire()
		{
			var enemiesTargetMeTaskData = controlledUnit.EnemiesTargetingMeTaskQueue.CurrentTaskData;
			if (enemiesTargetMeTaskData == null)
				return false;

			var enemiesTargetMe = enemiesTargetMeTaskData.Targets;
			if (enemiesTargetMe == null || enemiesTargetMe.Length == 0)
				return false;

			foreach(var enemy in enemiesTargetMe)
			{
				var weaponAspect = enemy.BalisticWeapon;
				// An enemy with no ballistic weapon uses the controlled unit's own bounds diagonal
				// as its range.
				var attackRange = weaponAspect != null ? weaponAspect.AttackRange : controlledUnit.Collider.Bounds.size.magnitude;

				var enemyCollider = enemy.Collider;
				var enemyVisualSize = enemyCollider.Bounds.size.magnitude;

				var distance = Utils.DistanceWoY(enemyCollider.transform.position, controlledUnit.Collider.transform.position);
				// The enemy's bounds diagonal is taken off the flat distance; for example distance
				// 6.5, size 2 and range 5 leave 4.5, which counts as under fire.
				distance -= enemyVisualSize;
				if (distance <= attackRange)
				{
					Debug.LogError(controlledUnit.Name + " UnderEnemyFire = TRUE");

					return true;
				}
			}

			return false;
		}
	}

	public partial class DMHUnitAIState
	{

	}


	public partial class DMHAttackHeroAIState 
	{

	}

}
