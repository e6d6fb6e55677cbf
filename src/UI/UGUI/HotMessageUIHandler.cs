using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
	/// <summary>
	/// UI element from hot messages in the top right corner
	/// </summary>
	public class HotMessageUIHandler : MonoBehaviour
	{
		[SerializeField]
		private Text text;
		[SerializeField]
		private Text name;

		[SerializeField] [Header("Alpha tween parameters")]
		private float beginAlpha;
		[SerializeField]
		private float endAlpha;
		[SerializeField]
		private float tweenDuration;

		[SerializeField]
		private List<Graphic> targetGraphics;

		private bool isFinished;
        /// <summary>
        /// Longer texts are cut to this many characters plus "..", so with 10 a 14-character text
        /// shows 10 characters and "..".
        /// </summary>
        public int maxCount = 10;

		[UsedImplicitly]
		private void Awake()
		{
			// Starts hidden until the first message arrives.
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Show the hot message
		/// </summary>
		/// <param name="msg">The message recived</param>
		public void Show(PhotonChatCtrl.Message msg)
		{
			// Empty messages are dropped and leave the current pop-up untouched.
			if (string.IsNullOrEmpty(msg.censoredMessage))
			{
				return;
			}

			if (msg.type == PhotonChatCtrl.Message.Type.Text)
			{
				text.text = msg.censoredMessage.Length <= maxCount ? msg.censoredMessage : msg.censoredMessage.Substring(0, maxCount) + "..";
			}
			else if (msg.type == PhotonChatCtrl.Message.Type.PersonalizedMessage)
			{
				var pm = new PhotonChatCtrl.PersonalizedMessage(msg.censoredMessage, msg.uncensoredMessage);
                text.text = pm.text.Length <= maxCount ? pm.text : pm.text.Substring(0, maxCount) + "..";
			}

			// Stops any running fade before new text is shown, so a newer message replaces the old
			// one.
			OnNewMessageIncoming();
			name.text = msg.userName;
			gameObject.SetActive(true);

			// Fades in from beginAlpha to endAlpha. After it ends, the message holds for 2 seconds
			// and then fades back out.
			TweenAlpha(false);
		}

		/// <summary>
		/// Old message disposing
		/// </summary>
		private void OnFinishedTween()
		{
			isFinished = true;
			StopAllCoroutines();
			// Only the first graphic's alpha decides whether this was the fade-in (hold, then fade
			// out) or the fade-out (hide).
			if (targetGraphics[0].color.a > 0) 
			{
				StartCoroutine(FadeWithDelay(2f));
			}
			else 
			{
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Additional session between old message rejecting and new message appearing
		/// </summary>
		private void OnNewMessageIncoming()
		{
			StopAllCoroutines();
			isFinished = false;
			gameObject.SetActive(false);
		}

		#region Tween functionality

		/// <summary>
		/// Old message fading out delay
		/// </summary>
		/// <returns>Dsisposing coroutine</returns>
		private IEnumerator FadeWithDelay(float delay)
		{
			yield return new WaitForSeconds(delay);
			TweenAlpha(true);
		}

		private void TweenAlpha(bool isReverse)
		{
			// Coroutines cannot start on an inactive object, so nothing runs while hidden.
			if (gameObject.activeSelf)
			{
				foreach (var g in targetGraphics)
				{
					StartCoroutine(FadeTo(g, isReverse));
				}
			}
		}

		/// <summary>
		/// Tweening the message alpha
		/// </summary>
		/// <param name="g">Targeted graphics</param>
		/// <returns></returns>
		private IEnumerator FadeTo(Graphic g, bool isReverse)
		{
			// With tweenDuration 0.5 and a 60 fps frame, t grows by about 0.033 per frame and the
			// fade takes about 30 frames. A duration of zero makes the step infinite and the loop
			// ends at once.
			for (float t = 0.0f; t < 1.0f; t += Time.deltaTime/tweenDuration) 
			{
				var newColor = new Color(g.color.r, g.color.g, g.color.b, Mathf.Lerp(isReverse ? endAlpha : beginAlpha, isReverse ? beginAlpha : endAlpha, t));
				g.color = newColor;
				yield return null;
			}

			g.color = new Color(g.color.r, g.color.g, g.color.b, isReverse ? beginAlpha : endAlpha);
			// Each graphic runs its own coroutine; isFinished lets only the first one to finish
			// call OnFinishedTween.
			if (!isFinished)
			{
				OnFinishedTween();
			}
		}

		#endregion
	}
}
