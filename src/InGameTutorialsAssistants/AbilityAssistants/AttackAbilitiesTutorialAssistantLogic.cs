/*
 * Shows the ability reminder while a visible, non-allied object with health is within
 * distanceToCast of the player's unit. The check runs at most once every half second, and between
 * checks the reminder keeps its last state.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace InGameTutorialsAssistants.AbilityAssistants
{
	public class AttackAbilitiesTutorialAssistantLogic : AbilitiesTutorialAssistantSharedLogic
	{
		#region Class members (controller)
		private const float UpdateDelay = 0.5f;

		private float nextUpdateTime;
		#endregion
		#region Class members Editor
		[SerializeField]
		private float distanceToCast = 10f;
		#endregion


		override public void CanCastUpdateLogic()
		{
			// Throttle: the search below walks every object with health, so it runs at most every
			// UpdateDelay seconds.
			if (nextUpdateTime > Time.time)
			{
				return;
			}

			nextUpdateTime = Time.time + UpdateDelay;

			var objectData = Data.Users.GetCurrent()?.InGameUserModel?.GetUserObject();
			var unit = objectData?.GetUserControlledUnit();

			// With no live unit the reminder keeps whatever state it had, unlike the defend
			// variant, which hides it.
			if (unit == null || unit.IsDestroyed)
			{
				return;
			}

			bool isTargetFinded = false;
			Data.ModeData.ObjectsContainer.ForEach<IHealthAspect>(aspect =>
			{
				// ForEach cannot be broken out of, so this flag skips the remaining objects once a
				// target is found.
				if (isTargetFinded)
				{
					return;
				}

				if (MathHelper.IsPointOutsideDistance(unit.Position, aspect.Owner.Position, distanceToCast))
				{
					return;
				}

				if (TeamRelations.Allied.IsValidFor(unit, aspect.Owner))
				{
					return;
				}

				// Only objects visible through fog of war count, so hidden enemies in range do not
				// trigger the reminder.
				if (aspect.Owner?.GetActiveAspect<IFogOfWarActorAspect>()?.IsVisible == true)
				{
					isTargetFinded = true;
				}
			});

			reminderObject.SetActive(isTargetFinded);
		}
	}
}
