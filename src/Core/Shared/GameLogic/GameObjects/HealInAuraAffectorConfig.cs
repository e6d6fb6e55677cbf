/*
 * Asset config for healing inside an area. It holds the heal amount and radius as
 * ComplexFloatData, a flag that limits the check to x and z, conditions that gate the selection,
 * and a self-heal switch. CreateAffector builds a HealInAuraAffector bound to the config.
 */
using System;
using Core.GameLogic.GameObjects;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.Visual;
using UnityEngine;
using Zenject;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "HealInAuraAffector", menuName = "Configs/AffectorsConfigs/Other/HealInAuraAffector")]
    public class HealInAuraAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("HealValue", "Сколько нужно отхилить")]
        public ComplexFloatData HealValue;
        
        /// <summary>
        /// Per its description, true compares only x and z, so height differences do not count.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Is2D", "Если true, то проверяет по оси x и z")]
        public bool Is2D;

        /// <summary>
        /// The editor shows this field as Radius, while code reads it as AreaRadius.
        /// </summary>
        [SerializeFieldName("Radius", "Радиус окружности, в которой происходит выборка объектов")]
        [SerializeField]
        public ComplexFloatData AreaRadius;
        
        /// <summary>
        /// Conditions that must hold for affectors to be applied, per the description.
        /// </summary>
        [SerializeFieldName("Condition Config", "Условие, при выполнении которого будут накладываться аффекторы")]
        [SerializeField]
        public ConditionConfig[] ConditionConfig;
        
        /// <summary>
        /// Per its description, decides whether the owner heals itself as well.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("SelfHeal", "Нужно ли хилить самого себя")]
        public bool SelfHeal;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new HealInAuraAffector(this);
        }
    }
}
