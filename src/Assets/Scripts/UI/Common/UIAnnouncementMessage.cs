/*
 * Announcement banner: Show activates it, plays its clip on the main GUI sound channel and fires
 * the animator's reset trigger, while Hide only deactivates it.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
	public class UIAnnouncementMessage : MonoBehaviour
	{
		[SerializeField]
		private AudioClip audioClip;

		[SerializeField]
		private Animator animator;

		public void Show(string playerName)
		{
			this.gameObject.SetActive(true);
			GuiSoundsController.PlayClip(this.audioClip, GuiSoundsController.Chanel.Main, false, false);
			this.animator.SetTrigger("reset");
		}

		[UsedImplicitly]
		public void Hide()
		{
			this.gameObject.SetActive(false);
		}
	}
}
