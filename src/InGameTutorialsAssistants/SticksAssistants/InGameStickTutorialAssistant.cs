/*
 * Connects a Joystick to a TutorialSticksAssistantShared for players up to maxLevel. Press and
 * release are forwarded as OnJoystickDown and OnJoystickUp, and each frame the assistant's
 * UpdateLogic receives the current press state. In Awake, a too-high level or a missing reference
 * deactivates this object before subscribing, so nothing is forwarded. Missing references are
 * logged as errors; the level case is silent.
 */
using Assets.Scripts.UI.PlayerControll;
using SolleTia.BackEnd;
using UnityEngine;

namespace InGameTutorialsAssistants.SticksAssistants
{
	public class InGameStickTutorialAssistant : MonoBehaviour
	{
		#region Class members Editor
		[SerializeField]
		private Joystick joystick;

		[SerializeField]
		private TutorialSticksAssistantShared sticksAssistantShared;

		[SerializeField]
		private int maxLevel = 2;
		#endregion
		#region Class members (controller)

		/// <summary>
		/// Last state reported by the joystick. Update passes it on so the assistant skips its
		/// checks while the stick is held.
		/// </summary>
		private bool isJoystickDown;
		#endregion


		private void Awake()
		{
			if(PlayFabUserInfoCtrl.currentLevel > this.maxLevel)
			{
				DisableObject(string.Empty, false);
				return;
			}

			if (joystick == null)
			{
				DisableObject("Joystick not setted!", true);
				return;
			}

			if (sticksAssistantShared == null)
			{
				DisableObject("Stick assistant not setted!", true);
				return;
			}

			joystick.OnDown += OnJoystickDownAction;

			// Runs only after both references are checked and the event is subscribed.
			sticksAssistantShared.AwakeElement();
		}

		private void OnJoystickDownAction(bool state) {
			// Always true, so the else-if below runs for every true state.
			bool joystickState = true;

			isJoystickDown = state;

			if (!state)
			{
				OnJoystickUp();
			}
			else if (state == joystickState)
			{
				OnJoystickDown();
			}
		}

		private void OnJoystickDown()
		{
			sticksAssistantShared.OnJoystickDown();
		}

		private void OnJoystickUp()
		{
			sticksAssistantShared.OnJoystickUp();
		}

		private void Update()
		{
			sticksAssistantShared.UpdateLogic(isJoystickDown);
		}

		private void DisableObject(string text, bool showText)
		{
			if (showText)
			{
				Debug.LogError(text);
			}

			gameObject.SetActive(false);
		}
	}
}
