/*
 * After all of the owner's aspects have started, hands its water bottle aspect to the battle UI
 * manager; when the owner has none, it logs an error and hands over nothing.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals
{
	public class CapturableWaterBottleUIVisualAspect : BaseAspect, IUIVisualAspect
	{
		public CapturableWaterBottleUIVisualAspect()
		{
		}

		public override void AllAspectsStarted()
		{
			IWaterBottleAspect aspect = Owner.GetActiveAspect<IWaterBottleAspect>();

			if (aspect == null || aspect.Equals(null))
			{
				Debug.LogError("Can't find Water Bottle Aspect for visual!!!");
				return;
			}

			Assets.Scripts.UI.Common.UIBattleManager.AddCapturableWaterBottleVisualAspect(aspect);
		}

		public override void Release()
		{
		}
	}
}
