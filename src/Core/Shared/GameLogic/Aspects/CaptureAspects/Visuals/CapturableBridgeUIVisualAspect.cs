/*
 * Once all of the owner's aspects have started, registers its capturable aspect with the battle UI
 * as a bridge status bar; without one it logs an error and registers nothing.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals
{
	public class CapturableBridgeUIVisualAspect : BaseAspect, IUIVisualAspect
	{
		public CapturableBridgeUIVisualAspect()
		{
			
		}

		public override void AllAspectsStarted()
		{
			ICapturableAspect aspect = Owner.GetActiveAspect<ICapturableAspect>();
			
			if (aspect == null || aspect.Equals(null))
			{
				Debug.LogError("Can't find capturable bridge aspect for visual!!!");
				return;
			}

			Assets.Scripts.UI.Common.UIBattleManager.AddCapturableBridgeStatusBar(aspect);
		}

		public override void Release()
		{
		}
	}
}
