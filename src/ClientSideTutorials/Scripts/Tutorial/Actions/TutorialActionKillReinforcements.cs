/*
 * Destroys all reinforcements through the BuyReinforcementBehaviour singleton when the step
 * starts.
 */
using ClientSideTutorials.Scripts.Skills;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
	public class TutorialActionKillReinforcements : TutorialAction
	{
		public override void StartAction()
		{
			BuyReinforcementBehaviour.Instance.DestroyReinforcements();
		}
	}
}
