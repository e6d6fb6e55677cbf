/*
 * Settings asset that binds IExplodeOnDeathAspect to ExplodeOnDeathAspect. It keeps plain radius
 * and damage floats next to ComplexFloatData versions, a TargetingConfig, and separate damage and
 * affector lists for objects in direct contact with the collider and for those caught in the
 * radius.
 */
using System;
using Core.Configs.TargetingSystem;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "ExplodeOnDeathAspect", menuName = "Configs/AspectConfigs/ExplodeOnDeathAspect")]
    public class ExplodeOnDeathAspectConfig : AspectConfigBase<IExplodeOnDeathAspect, ExplodeOnDeathAspect>
    {
        /// <summary>
        /// Distance and Damage are plain floats; the ComplexFloatData fields below are separate
        /// values, so editing one does not change the other.
        /// </summary>
        [Tooltip("Радиус дамаги")]
        [SerializeField] 
        public float Distance = 5;

        [Tooltip("Дамаг по радиусу")]
        [SerializeField] 
        public float Damage = 100;
        
        /// <summary>
        /// DamageData starts with BaseValue 100, which matches the plain Damage default of 100.
        /// </summary>
        [Tooltip("Прокачиваемый дамаг")]
        [SerializeField] 
        public ComplexFloatData DamageData = new ComplexFloatData
        {
            BaseValue = 100.0f
        };
        
        /// <summary>
        /// Unlike DamageData, this field has no initializer here, so new assets get no matching
        /// default for the radius.
        /// </summary>
        [Tooltip("Радиус для прокачки, менять не нужно")]
        [SerializeField]
        public ComplexFloatData DistanceData;
        
        [Tooltip("Таргетиг конфиг - позволяющий просеивать тех кто получит урон")]
        [SerializeField]
        public TargetingConfig TargetingConfig;
        
        [Tooltip("Дамаг для тех кто находится в непосредственном контакте с нашей коллизией")]
        [SerializeField] 
        public float DamageForFaceCollided;
        
        /// <summary>
        /// The two affector arrays follow the same split as the damage fields: the first is for
        /// objects in direct contact and the second is for objects in the radius.
        /// </summary>
        [SerializeField]
        public AffectorConfig[] AffectorsForFaceCollided;
        
        [SerializeField]
        public AffectorConfig[] AffectorsForRadius;
    }
}
