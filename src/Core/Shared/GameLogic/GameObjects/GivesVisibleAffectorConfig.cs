/*
 * Holds one BoolModificator that, per its description, gives vision through the object carrying
 * the affector. CreateAffector builds a GivesVisibleAffector from the config and does not use
 * owner.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [CreateAssetMenu(fileName = "GivesVisibleAffector", menuName = "Configs/AffectorsConfigs/Other/GivesVisibleAffector")]
    [System.Serializable]
    [SerializeConfigInfo("аффектор который дает вижен по объекту на котором висит")]
    public class GivesVisibleAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// Stored whole as a BoolModificator, unlike the configs that keep a value and a
        /// modification type in separate fields.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("VisibleModificator", "Это изменение видимости будет наложено.")]
        public BoolModificator VisibleModificator;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new GivesVisibleAffector(this);
        }
    }
}
