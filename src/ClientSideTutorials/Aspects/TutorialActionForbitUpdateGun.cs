/*
 * Lets a tutorial step switch gun updating on or off for the unit held by TutorialControlHandler;
 * nothing changes when there is no handler, unit or fire aspect.
 */
using ClientSideTutorials.Aspects;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core.Shared.GameLogic.Aspects.FireAspects;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
	public class TutorialActionForbitUpdateGun : TutorialAction
	{
		[SerializeField]
        public bool GunState = true;

        public override void StartAction()
		{
			IFireControlAspect fireAspect = TutorialControlHandler.Instance?.Unit?.GetActiveAspect<IFireControlAspect>();
			if (fireAspect is not null)
			{
				TutorialFireControlAspect aspect = (TutorialFireControlAspect) fireAspect;
				if (aspect != null)
				{
					// GunState true clears the ban on gun updates, false sets it.
					aspect.ForbidUpdateGun = !GunState;
				}
			}
		}

	}
}
