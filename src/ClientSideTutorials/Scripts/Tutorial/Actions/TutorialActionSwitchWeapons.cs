/*
 * Raises a success event once the tutorial unit has started reloading a set number of times.
 */
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core.Shared;
using Core.Shared.GameLogic.Aspects.FireAspects;
using UnityEngine;
using UnityEngine.UI;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialActionSwitchWeapons : TutorialAction
	{
		private bool isStarted;
		[SerializeField] private string successEventName;
		IFireControlAspect fireControlAspect;
		[SerializeField] private int necessaryCount = 2;
		private int reloadingCounts;
		
		public override void StartAction()
		{
			// Only the first call subscribes to the fire aspect; later calls just reset the count,
			// so one handler serves every run.
			if (isStarted)
			{
				reloadingCounts = 0;
				return;
			}
			var go = TutorialControlHandler.Instance.Unit;
			fireControlAspect = go.GetActiveAspect<IFireControlAspect>();
			fireControlAspect.OnFirePhaseChanged += OnFirePhaseChanged;
			isStarted = true;
		}

		private void OnFirePhaseChanged(FirePhase firePhase)
		{
			if (firePhase.Equals(FirePhase.StartReloading))
			{
				reloadingCounts++;
				// Equality fires the event once per count; with necessaryCount 2 the second reload
				// fires it and later reloads do not.
				if (reloadingCounts == necessaryCount)
				{
					TutorialEventsCtrl.SetEvent(successEventName, true);
				}
			}
		}
	}
}
