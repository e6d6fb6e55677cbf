/*
 * Condition asset that pairs a float comparison with a game object config and a complex count
 * value. Its asset name and menu entry say IsAblePutConditionConfig rather than the class name.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "IsAblePutConditionConfig", menuName = "Configs/Condition/IsAblePutConditionConfig")]
    [System.Serializable]
    [SerializeConfigInfo(" Берет конфиг геймобжекта и проверят его количество у кастера")]
    public class CheckQuantityByConfigConditionConfig : ConditionConfig
    {
        [SerializeField]
        [SerializeFieldName("Comparison Count","Условие для сравнения числа объектов у кастера")]
        public ComparisonFloat ComparisonCount;

        [SerializeField]
        [SerializeFieldName("TargetGameObjectConfig", "Конфиг gameObjecta, количество которого нужно проверить")]
        public GameObjectConfig TargetGameObjectConfig;

        /// <summary>
        /// Public, so it is serialized even without an attribute, while the private count beside it
        /// is not.
        /// </summary>
        public ComplexFloatData CountData = new ComplexFloatData();
        private ComplexFloatValue count = new ComplexFloatValue(0, true);

        /// <summary>
        /// Returns false for every owner and target, and the comparison, config and count fields
        /// are not read here.
        /// </summary>
        public override bool GetCondition(IGameObject owner, IGameObject target)
        {
            return false;
        }
    }
}
