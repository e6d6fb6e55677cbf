using System;
using Core.Shared.GameLogic.Aspects.ActionAspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs
{
    /// <summary>
    /// Editor asset that configures an ActionUnlockPointOnDeathAspect, which changes the lock
    /// state of a capture point when its owner dies.
    /// </summary>
    [CreateAssetMenu(fileName = "ActionOnChangePointLockStateOnDeathConfig",
        menuName = "Configs/AspectConfigs/ActionAspects/ActionOnChangePointLockStateOnDeathConfig")]
    [Serializable]
    public class ActionOnChangePointLockStateOnDeathConfig : AspectConfigBase<IUnlockPointOnDeathActionAspect, ActionUnlockPointOnDeathAspect>
    {
    }
}
