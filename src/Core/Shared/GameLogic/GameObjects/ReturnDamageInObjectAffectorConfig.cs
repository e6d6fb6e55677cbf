/*
 * Asset config for returning part of the damage to objects. It holds a return percentage,
 * conditions that gate it, a health-percentage threshold, and an area given by a radius and a 2D
 * flag. CreateAffector builds a ReturnDamageInObjectAffector bound to the config.
 */
using System;
using Core.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.Visual;
using UnityEngine;
using Zenject;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "ReturnDamageInObjectAffector", menuName = "Configs/AffectorsConfigs/Other/ReturnDamageInObjectAffector")]
    [SerializeConfigInfo("Возвращаем какуе-то часть дамаги объекту")]
    public class ReturnDamageInObjectAffectorConfig : AffectorConfig
    {

        [SerializeField]
        [SerializeFieldName("PercentOfReturnDamage", "процент дамаги который мы будем наносить объекту")]
        public float PercentOfReturnDamage;
        
        /// <summary>
        /// Conditions that must hold for the damage to be dealt, per the description.
        /// </summary>
        [SerializeFieldName("Condition Config", "Условие, при выполнении которого будет наноситься дамаг")]
        [SerializeField]
        public ConditionConfig[] ConditionConfig;
        
        /// <summary>
        /// Per its description, -1 means the aura works regardless of health. It is also the
        /// default, so a fresh asset ignores health.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("PercentHealthOfTriggering", "процент хелсов, при котором будет работать аура(если стоит -1, то работает независимо от хелсов)")]
        public float PercentHealthOfTriggering = -1;
        
        /// <summary>
        /// Radius defaults to 1 and Is2D to true. Neither field has a SerializeFieldName label for
        /// the editor.
        /// </summary>
        [SerializeField]
        public float Radius = 1;
        
        [SerializeField]
        public bool Is2D = true;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new ReturnDamageInObjectAffector(this);
        }
    }
}
