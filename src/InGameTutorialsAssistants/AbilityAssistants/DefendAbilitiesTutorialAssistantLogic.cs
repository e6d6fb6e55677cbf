/*
 * Shows the defensive ability reminder while the player's unit health is below percentToShow,
 * re-evaluated every half second. A missing or destroyed unit, or one with no health aspect, hides
 * it.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace InGameTutorialsAssistants.AbilityAssistants
{
	public class DefendAbilitiesTutorialAssistantLogic : AbilitiesTutorialAssistantSharedLogic
	{
		#region Class members (controller)
		private const float UpdateDelay = 0.5f;

		private float nextUpdateTime;
		#endregion
		#region Class members Editor
		[SerializeField]
		private float percentToShow = 0.6f;
		#endregion


		override public void CanCastUpdateLogic()
		{
			if (nextUpdateTime > Time.time)
			{
				return;
			}

			nextUpdateTime = Time.time + UpdateDelay;

			var objectData = Data.Users.GetCurrent()?.InGameUserModel?.GetUserObject();
			var unit = objectData?.GetUserControlledUnit();

			if (unit == null || unit.IsDestroyed)
			{
				reminderObject.SetActive(false);
				return;
			}

			var health = unit.GetActiveAspect<IHealthAspect>();
			if(health == null)
			{
				reminderObject.SetActive(false);
				return;
			}

			reminderObject.SetActive(health.HealthPercent < percentToShow);
		}
	}
}
