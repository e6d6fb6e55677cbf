/*
 * Teaches the attack stick. Once the stick has been untouched for maxWaitTime seconds, it looks
 * for a visible, non-allied object with health within the active gun's target search range, and if
 * one is found it shows targetObject. The first time, it also shows the fire cloud hint. Checks
 * run every CheckDelay seconds, and the shared base skips them while the stick is held.
 * isFireCloudShowed is static, so the cloud appears at most once across instances until a level-0
 * player's AwakeElement resets it.
 */
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using SolleTia.BackEnd;
using UnityEngine;

namespace InGameTutorialsAssistants.SticksAssistants
{
	public class AttackStickTutorialAssistant : TutorialSticksAssistantShared
	{
		private const float CheckDelay = 0.5f;
		private static bool isFireCloudShowed = false;

		[SerializeField]
		private GameObject fireCloudObject;


		private float lastCheckTime;
		private float currentNotShowFireTime;

		[SerializeField]
		private float maxWaitTime = 5f;

		[SerializeField]
		private float timeNotFireToShow = 2f;

		public override void AwakeElement()
		{
			// Only a level-0 player gets the fire cloud again.
			if (PlayFabUserInfoCtrl.currentLevel == 0)
			{
				isFireCloudShowed = false;
			}

		}
		protected override void UpdateLogic()
		{
			// lastPressTime is the last release, recorded by the base class. A release at 12 s
			// with maxWaitTime 5 means no checks until 17 s.
			if (lastPressTime + maxWaitTime > Time.time)
			{
				return;
			}

			if (lastCheckTime > Time.time)
			{
				return;
			}

			lastCheckTime = Time.time + CheckDelay;

			var objectData = Data.Users.GetCurrent()?.InGameUserModel?.GetUserObject();
			var unit = objectData?.GetUserControlledUnit();

			if (unit == null || unit.IsDestroyed)
			{
				return;
			}

			var fireControl = unit.GetActiveAspect<IFireControlAspect>();
			if (fireControl?.ActiveGun == null)
			{
				return;
			}

			// Read on every check, so the search range follows the currently active gun.
			float maxDistanceToTarget = fireControl.ActiveGun.TargetSearchRange.CurrentValue;
			bool isTargetFinded = false;

			Data.ModeData.ObjectsContainer.ForEach<IHealthAspect>(aspect =>
			{
				if (isTargetFinded)
				{
					return;
				}

				if (MathHelper.IsPointOutsideDistance(unit.Position, aspect.Owner.Position, maxDistanceToTarget))
				{
					return;
				}

				if (TeamRelations.Allied.IsValidFor(unit, aspect.Owner))
				{
					return;
				}

				if (aspect.Owner?.GetActiveAspect<IFogOfWarActorAspect>()?.IsVisible == true)
				{
					isTargetFinded = true;
				}
			});

			if (isTargetFinded)
			{
				// The first sighting shows the cloud and the target together and returns, so the
				// counter does not advance on that check.
				if (!isFireCloudShowed)
				{
					isFireCloudShowed = true;
					fireCloudObject.gameObject.SetActive(true);
					targetObject.SetActive(true);
					return;
				}
				else if(currentNotShowFireTime > timeNotFireToShow)
				{
					targetObject.SetActive(true);
				}

				currentNotShowFireTime += CheckDelay;

			}
			else
			{
				// Losing the target resets the counter and hides the target.
				currentNotShowFireTime = 0f;
				targetObject.SetActive(false);
			}
		}

		public override void OnJoystickUp()
		{
			base.OnJoystickUp();
			// Releasing the stick restarts the count toward showing the target again.
			currentNotShowFireTime = 0f;
		}

		public override void OnJoystickDown()
		{
			base.OnJoystickDown();
			// Pressing the stick counts as having seen the fire cloud, so it will not appear later
			// in this session unless reset.
			isFireCloudShowed = true;
			fireCloudObject.gameObject.SetActive(false);
		}
	}
}
