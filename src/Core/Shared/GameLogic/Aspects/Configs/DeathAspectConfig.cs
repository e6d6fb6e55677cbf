/*
 * Asset type that binds IDeathAspect to DeathAspect and holds the ConditionMonitorConfig array
 * whose Inspector tooltip describes how the monitors combine to trigger death.
 */
using System;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "DeathAspect", menuName = "Configs/AspectConfigs/DeathAspectConfigs/BaseDeathAspect")]
    public class DeathAspectConfig : AspectConfigBase<IDeathAspect, DeathAspect>
    {
        [Tooltip("Список мониторов которые могут вызвать событие смерти, достаточно одного true(не шути с ним:), т.е. реализует  || ")]
        [SerializeField]
        public ConditionMonitorConfig[] ConditionMonitors;
    }
}
