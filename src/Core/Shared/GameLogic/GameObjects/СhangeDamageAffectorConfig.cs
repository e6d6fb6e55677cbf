/*
 * Asset config for changing damage. It holds a multiplier, a numeric modification type, and a
 * ComplexFloatData form of the damage value. CreateAffector builds a СhangeDamageAffector from the
 * config alone.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Аффектор изменяющий урон.")]
    [CreateAssetMenu(fileName = "СhangeDamageAffectorConfig", menuName = "Configs/AffectorsConfigs/СhangeDamageAffectorConfig")]
    public class СhangeDamageAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// Per the description, the factor by which damage changes, applied according to
        /// ModificaionType.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("ModificatorDamage", "Во сколько раз изменится урон ")]
        public float ModificatorDamage;
        
        [SerializeField]
        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        public NumberModificaionType ModificaionType;
        
        /// <summary>
        /// Starts as a new instance, so it is non-null before an asset fills it.
        /// </summary>
        public ComplexFloatData DamageData = new ComplexFloatData();
        protected override IAffector CreateAffector(IGameObject target)
        {
            return new СhangeDamageAffector(this);
        }
    }
}
