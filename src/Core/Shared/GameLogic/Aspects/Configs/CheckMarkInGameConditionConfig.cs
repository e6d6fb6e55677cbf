/*
 * Condition asset holding an affector config. Its GetCondition returns false for every caster and
 * target without reading that affector.
 */
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "CheckTargetInTargetingConditionConfig", menuName = "Configs/Condition/CheckMarkInGameConditionConfig")]
    [System.Serializable]
    [SerializeConfigInfo("Проверяет есть ли таргет в данный момент у кастера")]
    public class CheckMarkInGameConditionConfig : ConditionConfig
    {
        [SerializeField]
        [SerializeFieldName("AffectorConfig", "аффектор который будем проверять на наличие")]
        public AffectorConfig AffectorConfig;
        
        /// <summary>
        /// Always false, whatever the arguments are.
        /// </summary>
        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            return false;
        }
    }
}
