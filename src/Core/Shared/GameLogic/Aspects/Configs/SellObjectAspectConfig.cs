/*
 * Sale settings for SellObjectAspect: a sell coefficient, a buy price as ComplexFloatData, and a
 * sell permission flag that is true by default.
 */
using Core.Shared.ComplexValue;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "SellObjectAspect", menuName = "Configs/AspectConfigs/SellObjectAspectConfigs/SellObjectAspect")]
    [System.Serializable]
    public class SellObjectAspectConfig : AspectConfigBase<ISellableAspect, SellObjectAspect>
    {
        /// <summary>
        /// Data saved under the name SellPrice still loads into this field.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("SellPrice")]
        public float SellСoefficient;
        [SerializeField]
        public ComplexFloatData BuyPrice;
        [SerializeField]
        public bool IsAbleToSell = true;
    }
}
