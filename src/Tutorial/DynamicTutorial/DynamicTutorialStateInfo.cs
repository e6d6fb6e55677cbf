/*
 * Progress of one tutorial for one user, stored in prefs and PlayFab.
 */
namespace Tutorial.DynamicTutorial
{
	public class DynamicTutorialStateInfo
	{
		public bool isShowedAtLeastOnce;
		public string currentStepId;

		public bool isCompleted;

		public long lastSpeachTime;
	}
}
