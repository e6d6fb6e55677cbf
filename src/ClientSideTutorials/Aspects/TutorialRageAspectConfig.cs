/*
 * Asset for the rage aspect. MaxRage becomes the cap that AddRage clamps to, and IsPlayer marks
 * the unit whose owner is handed to the tutorial abilities controller.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using System;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    [CreateAssetMenu(fileName = "TutorialRageAspectConfig", menuName = "Configs/AspectConfigs/RageAspectConfigs/TutorialRageAspectConfig")]
    [Serializable]
    public class TutorialRageAspectConfig : AspectConfigBase<IRageAspect, global::ClientSideTutorials.Aspects.ClientSideTutorials.Aspects.TutorialRageAspect>
    {
        [SerializeField]
        public float MaxRage;

        [SerializeField]
        public bool IsPlayer;
    }
}
