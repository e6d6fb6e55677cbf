/*
 * Reminds the player to use the move stick. The hint shows while the unit stands still, re-checked
 * every UpdateDelay seconds. After movement, or after the stick is released, the next check waits
 * maxWaitTime. AwakeElement shows the hint at once.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace InGameTutorialsAssistants.SticksAssistants
{
	public class MoveStickTutorialAssistant : TutorialSticksAssistantShared
	{
		private const float UpdateDelay = 0.3f;
		private float updateOffset;

		[SerializeField]
		private float maxWaitTime = 5f;

		public override void AwakeElement()
		{
			targetObject.SetActive(true);
		}
		protected override void UpdateLogic()
		{
			// lastPressTime + updateOffset is the next check time. With updateOffset starting at 0
			// and lastPressTime at float.MinValue, the first frame checks.
			if (lastPressTime + updateOffset < Time.time)
			{
				var objectData = Data.Users.GetCurrent()?.InGameUserModel?.GetUserObject();
				var unit = objectData?.GetUserControlledUnit();

				if (unit == null || unit.IsDestroyed)
				{
					targetObject.SetActive(false);
					return;
				}

				var moveControl = unit.GetActiveAspect<IMovableAspect>();
				// If the unit is moving or has no move aspect, the hint is hidden and the next
				// check is pushed out, e.g. moving at 8 s with 5 s means the next check is at 13
				// s.
				if (moveControl == null || moveControl.IsMoving)
				{
					targetObject.SetActive(false);
					lastPressTime = Time.time;
					updateOffset = maxWaitTime;
					return;
				}

				targetObject.SetActive(true);
				lastPressTime = Time.time;
				updateOffset = UpdateDelay;

			}
		}

		public override void OnJoystickUp()
		{
			base.OnJoystickUp();
			// The base records the release time, and the longer offset gives the player
			// maxWaitTime before the hint can return.
			updateOffset = maxWaitTime;
		}
	}
}
