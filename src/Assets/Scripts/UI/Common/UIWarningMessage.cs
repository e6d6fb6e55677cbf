/*
 * Pooled warning text that, once shown, hands itself back after the given number of seconds by
 * raising OnNeedRelease for its owner.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
	public class UIWarningMessage : MonoBehaviour, IAutoReleasable<UIWarningMessage>
	{
		[SerializeField]
		private Text label = null;

		public event Action<UIWarningMessage> OnNeedRelease;

		public void Show(string message, float time)
		{
			this.label.text = message;
			// Coroutines cannot start on an inactive object, so an inactive widget gets its text
			// but no release timer.
			if (this.gameObject.activeSelf && this.gameObject.activeInHierarchy)
			{
				this.StartCoroutine(this.ReleaseAfter(time: time));
			}
		}

		private IEnumerator ReleaseAfter(float time)
		{
			yield return new WaitForSeconds(time);

			OnNeedRelease.Invoke(this);
		}
	}
}
