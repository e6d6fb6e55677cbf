/*
 * Toggles whether the tutorial unit can receive rage by setting IsAbleToReceiveRage on its rage
 * aspect; nothing changes when there is no unit or rage aspect.
 */
using ClientSideTutorials.Aspects.ClientSideTutorials.Aspects;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
	public class TutorialActionRageAvaileability : TutorialAction
	{
		[SerializeField]
		public bool IsRageUsable;

		public override void StartAction()
		{
			IRageAspect rageAspect = TutorialControlHandler.Instance.Unit?.GetActiveAspect<IRageAspect>();
			if (rageAspect is not null)
			{
				// The rage aspect must be a TutorialRageAspect for this cast.
				TutorialRageAspect aspect = (TutorialRageAspect)rageAspect;
				if (aspect != null)
				{
					aspect.IsAbleToReceiveRage = IsRageUsable;
				}
			}
		}
	}
}
