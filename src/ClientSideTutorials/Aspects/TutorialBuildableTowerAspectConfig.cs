/*
 * Asset settings for the tutorial tower build. They bind IBuildableObjectAspect to
 * TutorialBuildableTowerAspect.
 */
using System;
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialBuildableTowerAspectConfig", menuName = "Configs/AspectConfigs/BuildableObjects/TutorialBuildableTowerAspectConfig")]
    public class TutorialBuildableTowerAspectConfig : AspectConfigBase<IBuildableObjectAspect, TutorialBuildableTowerAspect>
    {
        /// <summary>
        /// Build duration in seconds, copied into both CreationTime and TotalCreationTime.
        /// </summary>
        [SerializeField]
        public float CreationTime;

        /// <summary>
        /// Multiplied directly with current health, so 0.5 cuts half.
        /// </summary>
        [SerializeField] 
        public float DecreathHealthPercentage;
    }
}
