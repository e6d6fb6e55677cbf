/*
 * Holds the inspector-set values for an aura affector that adds further affectors and can heal
 * from damage. CreateAffector hands the whole config to a new AddAffectorInAuraAffector, which
 * reads these fields. Instances come from the asset menu, and the public fields are serialized by
 * Unity, so the defaults below are what a new asset starts with.
 */
using Core.Shared;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [CreateAssetMenu(fileName = "AddAffectorInAuraAffector", menuName = "Configs/AffectorsConfigs/Other/AddAffectorInAuraAffector")]
    [System.Serializable]
    public class AddAffectorInAuraAffectorConfig : AffectorConfig
    {
        
        /// <summary>
        /// [ObjectIsCreated] marks these nested configs. Their description says they are applied
        /// when an object enters the aura and removed when it leaves.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Affectors InAura", "Аффекторы, которые накладываются при входе в ауру и снимаются при выходе из нее")]
        [ObjectIsCreated]
        public AffectorConfig[] InAuraAffectors;     
        
        [SerializeField]
        [SerializeFieldName("Condition Config", "Условие, при выполнении которого будут накладываться аффекторы")]
        public ConditionConfig[] ConditionConfig;
        
        /// <summary>
        /// BaseValue starts at -1. The description calls it the maximum number of times the
        /// affector may subscribe to the object's incoming damage.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("CountTimeUse", "Максимальное количество раз, которое можно подписаться на получение урона объекта ")]
        public ComplexFloatData CountTimeUse = new ComplexFloatData{BaseValue = -1};
        
        /// <summary>
        /// Empty by default. Per its description, healing happens only when this tag is in the
        /// damage context, and an empty string turns healing off.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("TagToContextByHeal", "тэг который лежит в контексте дамага, если есть то хилим, если сторка пустая то ничего не делаем")]
        public string TagToContextByHeal =  string.Empty;
        
        
        /// <summary>
        /// BaseValue starts at 100. The description calls it the share of the damage healed back to
        /// the owner.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("PercentOfHealing", "какую часть дамага будем хилить себе")]
        public ComplexFloatData PercentOfHealing  = new ComplexFloatData{BaseValue = 100};
        
        [SerializeField]
        public ComplexFloatData Radius  = new ComplexFloatData{BaseValue = 1};
        
        [SerializeField]
        public bool Is2D = true;
        
        
        /// <summary>
        /// The owner argument is not passed on, so the affector receives only this config.
        /// </summary>
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new AddAffectorInAuraAffector(this);
        }

    }
}
