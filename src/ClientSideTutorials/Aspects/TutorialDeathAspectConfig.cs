/*
 * Asset with no fields that binds IDeathAspect to TutorialDeathAspect.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialDeathAspectConfig", menuName = "Configs/AspectConfigs/DeathAspectConfigs/TutorialDeathAspectConfig")]
    public class TutorialDeathAspectConfig: AspectConfigBase<IDeathAspect, TutorialDeathAspect>
    {
    }
}
