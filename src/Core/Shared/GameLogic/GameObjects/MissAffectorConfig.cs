/*
 * Asset config that gives a miss chance and a numeric modification type. CreateAffector builds a
 * MissAffector over it, which per the description lets the owner avoid being hit.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "MissAffector", menuName = "Configs/AffectorsConfigs/Other/MissAffector")]
    [SerializeConfigInfo("аффектор, который дает возможность не получить по хавеле")]
    public class MissAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("ChanceMiss", "шанс промаха")]
        [SerializeField]
        public float ChanceMiss;
        
        /// <summary>
        /// The NumberModificaionType paired with ChanceMiss, chosen per asset.
        /// </summary>
        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        [SerializeField]
        public NumberModificaionType ModificaionType;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new MissAffector(this);
        }
    }
}
