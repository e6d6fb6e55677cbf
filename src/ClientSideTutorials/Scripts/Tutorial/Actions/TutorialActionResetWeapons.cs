/*
 * Reloads every gun of the tutorial unit, optionally selects one gun, and resets the icons of the
 * listed weapon buttons.
 */
using System.Collections.Generic;
using ClientSideTutorials.Aspects;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
	public class TutorialActionResetWeapons : TutorialAction
	{
		[SerializeField] private int activeGunIndex = -1;
		[SerializeField] private List<TutorialWeaponUIElement> uiButtonsToCancel = new List<TutorialWeaponUIElement>();

		public override void StartAction()
		{
			var aspect = TutorialControlHandler.Instance.Unit.GetActiveAspect<Core.Shared.GameLogic.Aspects.FireAspects.IFireControlAspect>();
			if (aspect != null)
			{
				var tutorialFireControl = (TutorialFireControlAspect)aspect;
				tutorialFireControl.ReloadAllGuns();
				// A negative index, the default -1, skips selection; the cast to byte keeps only
				// the low eight bits, so 256 would select 0.
				if (activeGunIndex >= 0)
				{
					TutorialControlHandler.Instance.SetWeapon((byte)activeGunIndex, true);
				}
			}
			// Runs even when the unit has no fire aspect.
			foreach (var button in uiButtonsToCancel)
			{
				button.SetDefaultIcon();
			}
		}
	}
}
