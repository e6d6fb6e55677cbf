/*
 * Asset-menu config that pairs IHealthVisualAspect with HealthVisualAspect and sets its display
 * options. These are a combinable hide-health-bar value that defaults to false, plus flags for
 * showing the name, the rage value, collected water in death match, and tutorial use.
 */
using Core.Shared.CombineValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.HealthAspects;
using System;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.HealthAspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "HealthVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/HealthVisualAspect")]
    public class HealthVisualAspectConfig: AspectConfigBase<IHealthVisualAspect, HealthVisualAspect>
    {
        [field: SerializeField]
        public CombineBoolData HideHealthBarData { get; set; } = new CombineBoolData() {BaseValue = false};

        [SerializeField] public bool ShowName = false;
        [SerializeField]
        public bool IsForTutorial;
        [SerializeField] public bool ShowRage;
        [SerializeField] public bool ShowCollectedWaterInDeathMatch;
    }
}
