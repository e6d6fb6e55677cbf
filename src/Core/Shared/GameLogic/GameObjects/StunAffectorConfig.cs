/*
 * Asset config for a stun. It holds a bool that stuns when true and the logical modification type
 * used with it. CreateAffector builds a StunAffector from the config alone.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Аффектор стана")]
    [CreateAssetMenu(fileName = "StunAffectorConfig", menuName = "Configs/AffectorsConfigs/StunAffectorConfig")]
    public class StunAffectorConfig : AffectorConfig 
    {
        [SerializeField]
        [SerializeFieldName("StunModificator", "Если тру - то станинится")]
        public bool StunModificator;
        
        /// <summary>
        /// Chooses how StunModificator is applied as a logical modification; the value is set per
        /// asset.
        /// </summary>
        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        [SerializeField]
        public LogicalModificationType ModificaionType;
       
        
        protected override IAffector CreateAffector(IGameObject target)
        {
            return new StunAffector(this);
        }
    }
}
