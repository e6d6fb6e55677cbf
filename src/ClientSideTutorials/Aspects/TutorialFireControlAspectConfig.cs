/*
 * Asset type that pairs the fire-control aspect interface with TutorialFireControlAspect.
 * IsBelongsToUser decides whether the aspect listens to the attack joystick.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.FireAspects;
using UnityEngine;


namespace ClientSideTutorials.Aspects
{
    [CreateAssetMenu(fileName = "TutorialFireControlAspectConfig", menuName = "Configs/AspectConfigs/FireAspectConfigs/TutorialFireControlAspectConfig")]
    [Serializable]
    public class TutorialFireControlAspectConfig : AspectConfigBase<IFireControlAspect, TutorialFireControlAspect>
    {
        [SerializeField]
        public bool IsBelongsToUser;
    }
}
