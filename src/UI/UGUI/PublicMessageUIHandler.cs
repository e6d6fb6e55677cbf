/*
 * Shows a short-lived "name: text" label. Start launches a coroutine that waits duration seconds
 * of real time, then tweens through the AlphaTweenerReplace on this object and destroys it fade
 * seconds later. Disabling the object also schedules its destruction.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
	/// <summary>
	/// This is a wrapper for a public message on the top right square *depreciated*
	/// </summary>
	internal class PublicMessageUIHandler : MonoBehaviour
	{
		public Text textLabel;
		public float duration = 2f;
		public float fade = 0.5f;

		private IEnumerator LiveCoroutine()
		{
			yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(duration));
			gameObject.GetComponent<AlphaTweenerReplace>().SetParameters(1f, fade, 0f, false);
			gameObject.GetComponent<AlphaTweenerReplace>().Tween();
			Destroy(gameObject, fade);
		}

		public void Start()
		{
			StartCoroutine(LiveCoroutine());
		}

		public void SetMessage(PhotonChatCtrl.Message msg)
		{
			// Sender names longer than 9 characters are cut to their first 9, e.g. "Lightbringer"
			// becomes "Lightbrin".
			var signal = msg.userName.Length > 9 ? msg.userName.Substring(0, 9) : msg.userName;
			if (msg.type == PhotonChatCtrl.Message.Type.PersonalizedMessage)
			{
				var pm = new PhotonChatCtrl.PersonalizedMessage(msg.censoredMessage, msg.uncensoredMessage);
				textLabel.text = $"{signal}: {pm.text}";
			} else
			{
				textLabel.text = $"{signal}: {msg.censoredMessage}";
			}
		}

		public void OnDisable()
		{
			Destroy(gameObject, fade);
		}
	}
}
