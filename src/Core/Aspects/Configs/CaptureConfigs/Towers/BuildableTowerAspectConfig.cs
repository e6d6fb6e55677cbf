/*
 * Settings asset that binds IBuildableObjectAspect to BuildableTowerAspect and carries the tower's
 * build timing, a health percentage value and the clip for the finished build.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using Core.Shared.GameLogic.Aspects.BuildableObjects.Towers;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs.Towers
{
    [Serializable]
    [CreateAssetMenu(fileName = "BuildableTowerAspect", menuName = "Configs/AspectConfigs/BuildableObjects/BuildableTowerAspect")]
    public class BuildableTowerAspectConfig : AspectConfigBase<IBuildableObjectAspect, BuildableTowerAspect>
    {
        [SerializeField]
        public ComplexFloatData CreationTime;
        /// <summary>
        /// The 0.1 initializer only seeds newly created assets; a value already serialized in an
        /// asset replaces it.
        /// </summary>
        [SerializeField]
        public float CreationDelay = 0.1f;
        [SerializeField]
        public float DecreathHealthPercentage;
        [SerializeField]
        public AudioClip FinishBuildClip;
    }
}
