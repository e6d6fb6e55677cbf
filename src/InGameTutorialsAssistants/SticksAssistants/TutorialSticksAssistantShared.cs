/*
 * Base for the stick tutorial assistants. It holds the hint object and the last release time, runs
 * the subclass check only while the stick is not held, and hides the hint when the stick is
 * pressed.
 */
using UnityEngine;

namespace InGameTutorialsAssistants.SticksAssistants
{
	public abstract class TutorialSticksAssistantShared : MonoBehaviour
	{
		protected static Core.Shared.GameLogic.DataContainers.GameDataContainer Data => Core.Client.Game.Data;

		[SerializeField]
		protected GameObject targetObject;
		public abstract void AwakeElement();

		/// <summary>
		/// float.MinValue makes checks such as lastPressTime + delay &lt; Time.time pass before the
		/// first release.
		/// </summary>
		protected float lastPressTime = float.MinValue;

		public virtual void UpdateLogic(bool isDown)
		{
			if (isDown)
			{
				return;
			}

			// Exceptions from subclass checks are swallowed, so a failed check leaves the hint in
			// its last state.
			try
			{
				UpdateLogic();
			}
			catch
			{
			}
		}

		protected abstract void UpdateLogic();

		public virtual void OnJoystickDown()
		{
			targetObject.SetActive(false);
		}

		public virtual void OnJoystickUp()
		{
			lastPressTime = Time.time;
		}
	}
}
