/*
 * Random condition. It resolves a chance percentage from ChanseData for the caster's user and
 * succeeds when a random roll falls below that value.
 */
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using Core.Shared.ComplexValue;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "ChanseConditionConfig", menuName = "Configs/Condition/ChanseConditionConfig")]
    [System.Serializable]
    [SerializeConfigInfo("Проверяем шанс срабатывания")]
    public class ChanseConditionConfig : ConditionConfig
    {
        [SerializeField]
        public ComplexFloatData ChanseData = new ComplexFloatData()
        {
            BaseValue = 15,
        };

        /// <summary>
        /// A single value object per asset, initialized and released inside every GetCondition
        /// call.
        /// </summary>
        private ComplexFloatValue chanseValue = new ComplexFloatValue(15, true);

        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            chanseValue.InitializeValue(ChanseData, caster.UserId);
            // Both arguments are int literals, so the int overload applies and the roll is a whole
            // number from 0 to 99. With the default 15, rolls 0 to 14 succeed, which is 15 out of
            // 100 outcomes. A chance of 100 or more always passes, and 0 or less never does.
            float random = Random.Range(0, 100);
            bool isSuccess = random < chanseValue.CurrentValue;
            
            // Released before returning, so the shared value is ready for the next call.
            chanseValue.Release();

            return isSuccess;
        }
    }
}
