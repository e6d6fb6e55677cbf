/*
 * Shows a button a fixed time after the step starts and raises a tutorial event when it is
 * clicked, hiding it again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
	public class TutorialActionShowButton : TutorialAction
	{
		[SerializeField] private Button button;
		[SerializeField] private string successEventName;

		[SerializeField] private float timeToShowButton = 4;
		[SerializeField] private float timeToShowButtonDummy = 4;
		/// <summary>
		/// Stays negative until StartAction, so Update does nothing before then.
		/// </summary>
		private float buttonAppearingTime = -100;
		
		public override void StartAction()
		{
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(OnButtonClick);
			
			// With the default 4 the button appears about four seconds later; zero or less never
			// shows it.
			buttonAppearingTime = timeToShowButton;
		}

		private void OnButtonClick()
		{
			TutorialEventsCtrl.SetEvent(successEventName, true);
			button.gameObject.SetActive(false);
		}

		private void Update()
		{
			if (buttonAppearingTime > 0)
			{
				buttonAppearingTime -= Time.deltaTime;
				if (buttonAppearingTime <= 0)
				{
					button.gameObject.SetActive(true);
				}
			}
		}
	}
}
