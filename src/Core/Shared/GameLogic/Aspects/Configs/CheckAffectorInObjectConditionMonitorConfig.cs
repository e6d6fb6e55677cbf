/*
 * Config for a monitor built around an affector config. Create returns a new
 * CheckAffectorInObjectConditionMonitor holding this config, and the config carries the affector
 * to look for.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "CheckAffectorInObjectConditionMonitorConfig", menuName = "Configs/ConditionMonitors/CheckAffectorInObjectConditionMonitorConfig")]
    [System.Serializable]
    [SerializeConfigInfo("монитор, который проверяет нахождение аффектора на таргете")]
    public class CheckAffectorInObjectConditionMonitorConfig : ConditionMonitorConfig
    { 
        [SerializeFieldName("AffectorConfig", "конфиг аффектора который нужно проверять")]
        [SerializeField]
        public AffectorConfig AffectorConfig;
        
        
        /// <summary>
        /// Each call creates a fresh monitor, and the owner is not handed to it.
        /// </summary>
        public override IConditionMonitor Create(IGameObject owner)
        {
            return new CheckAffectorInObjectConditionMonitor(this);
        }
    }
}
