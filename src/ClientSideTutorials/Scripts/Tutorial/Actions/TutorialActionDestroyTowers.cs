/*
 * Removes the tutorial's placed towers: each listed buy button clears its towers, then the
 * buildable areas controller is cleared.
 */
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Skills;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
	public class TutorialActionDestroyTowers : TutorialAction
	{
		[SerializeField] private List<BuyTowerButtonBehaviour> towersButtons = new List<BuyTowerButtonBehaviour>();
		
		public override void StartAction()
		{
			foreach (var button in towersButtons)
			{
				button.ClearTowers();
			}
			TutorialBuildableAreasController.Instance.Clear();
		}
	}
}
