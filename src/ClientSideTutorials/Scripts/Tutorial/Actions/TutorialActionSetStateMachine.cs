/*
 * Turns tutorial AI on or off: sets the static IsMachineActive flag and, for every target of every
 * team in TutorialTargetingController, forbids movement when off and allows it when on.
 */
using ClientSideTutorials.Aspects;
using ClientSideTutorials.Scripts.StateMachine;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialActionSetStateMachine : TutorialAction
	{
		[SerializeField] private bool state;

		public override void StartAction()
		{
			TutorialAIControlAspect.IsMachineActive = state;
			var targets = TutorialTargetingController.Instance.GetTargets;
			foreach (var team in targets)
			{
				foreach (var target in team.Value)
				{
					// A null target or missing movable aspect yields null and is skipped.
					var movableAspect = (TutorialMovableAspect)target?.GetActiveAspect<IMovableAspect>();
					if (movableAspect != null)
					{
						movableAspect.ForbidToMove = !state;
					}
				}
			}
		}
	}
}
