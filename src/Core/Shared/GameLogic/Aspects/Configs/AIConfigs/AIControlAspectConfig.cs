using System;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs.AIConfigs
{
    /// <summary>
    /// Editor asset that configures an AIControlAspect, the control of a unit driven by the
    /// server's AI.
    /// </summary>
    [CreateAssetMenu(fileName = "AIControlAspectConfig",
        menuName = "Configs/AspectConfigs/AIControllerConfigs/AIControlAspectConfig")]
    [Serializable]
    public class AIControlAspectConfig : AspectConfigBase<IControlAspect, AIControlAspect>
    {
    }
}
