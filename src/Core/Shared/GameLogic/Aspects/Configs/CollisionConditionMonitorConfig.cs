/*
 * Config for a monitor driven by collision contacts. It stores which objects to watch, which kind
 * of contact to detect and a layer mask, and Create passes this config to a new
 * CollisionConditionMonitor.
 */
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "CollisionConditionMonitor", menuName = "Configs/ConditionMonitors/CollisionConditionMonitor", order = 1)]
    [System.Serializable]
    [SerializeConfigInfo("Монитор вызывающий обновления при взаимодействиях с коллизииями")]
    public class CollisionConditionMonitorConfig : ConditionMonitorConfig
    {
        [SerializeFieldName("Objects Type","Какие обьекты отслеживает монитор")]
        [SerializeField]
        public CollisionConditionMonitorObjectsType ObjectsType;

        [SerializeFieldName("Detection Type","Какое взаимодействие обьектов отслеживается")]
        [SerializeField]
        public CollisionConditionMonitorDetectionType DetectionType;

        /// <summary>
        /// A Unity bitmask of layers, with one bit per layer index.
        /// </summary>
        [SerializeField]
        public LayerMask CollisionLayerMask;

        /// <summary>
        /// Each call creates a new monitor, and the owner is not passed on.
        /// </summary>
        public override IConditionMonitor Create(IGameObject owner)
        {
            return new CollisionConditionMonitor(this);
        }
    }
}
