/*
 * Asset config whose CreateAffector builds a BlindingAffector bound to itself. The affector
 * reaches this config through the typed Config property and holds a vision-range ComplexFloatValue
 * that starts from 1.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Аффектор на ослепление. Дает бонуз к радиусу обзора ")]
    [CreateAssetMenu(fileName = "BlindingAffectorConfig", menuName = "Configs/AffectorsConfigs/BlindingAffectorConfig")]
    public class BlindingAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// The target argument is not passed on, so each call returns a new affector that shares
        /// this config instance.
        /// </summary>
        protected override IAffector CreateAffector(IGameObject target)
        {
            return new BlindingAffector(this);
        }
    }
    
    public class BlindingAffector : BaseAffector<BlindingAffectorConfig>
    {
        private FloatModificator increaseModificator;
        /// <summary>
        /// Constructed with base value 1, so an untouched modifier leaves the vision range
        /// unchanged when multiplied.
        /// </summary>
        public ComplexFloatValue visionRangeModificator = new ComplexFloatValue(1);
        
        public BlindingAffector(BlindingAffectorConfig config) : base(config)
        {
        }

        protected override void CustomStart()
        {
        }

        protected override void CustomUpdate()
        {
        }

        protected override void CustomDispose()
        {
            
        }
    }
}
