/*
 * Asset config whose one value is a ComplexFloatData heal multiplier, which per the description
 * scales heals down or up. CreateAffector builds a StopHealAffector over the config without the
 * owner.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Аффектор, который уменьшает или увеличивает хил")]
    [CreateAssetMenu(fileName = "StopHealAffector", menuName = "Configs/AffectorsConfigs/Other/StopHealAffector")]
    public class StopHealAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// Starts as a new instance, so it is non-null before an asset sets it.
        /// </summary>
        [SerializeFieldName("HealModificator", "множитель на который будет домножаться хил")]
        [SerializeField]
        public ComplexFloatData HealModificator = new ComplexFloatData();
              
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new StopHealAffector(this);
        }
    }
}
