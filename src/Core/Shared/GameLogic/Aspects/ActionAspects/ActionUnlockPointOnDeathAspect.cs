/*
 * Aspect answering IUnlockPointOnDeathActionAspect. It reads its config as
 * ActionOnChangePointLockStateOnDeathConfig and keeps a point config field, while its hooks add
 * nothing to BaseAspect.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

using Core.Aspects.Configs.CaptureConfigs;

namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
	public class ActionUnlockPointOnDeathAspect : Core.GameLogic.Aspects.BaseAspect, IUnlockPointOnDeathActionAspect
	{
		private GameObjectConfig pointConfig;
		
		public ActionUnlockPointOnDeathAspect()
		{
			
		}

		/// <summary>
		/// BaseAspect's GetConfig uses an as-cast, so this is null when the stored config has
		/// another type.
		/// </summary>
		private ActionOnChangePointLockStateOnDeathConfig aspectConfig	{	get	{	return this.GetConfig<ActionOnChangePointLockStateOnDeathConfig>();     }	}
		
		public override void AllAspectsStarted()
		{
			base.AllAspectsStarted();
		}

		public override void Release()
		{
			
		}

		public void SetActiveTarget(GameObjectConfig newPointConfig)
		{
			
		}
	}
}
