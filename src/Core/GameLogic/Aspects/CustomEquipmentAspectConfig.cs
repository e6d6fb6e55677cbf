/*
 * Unity asset, created from the Configs/AspectConfigs/Equipment menu, holding the equipment lists
 * that CustomEquipmentAspect hands out through its getters. The aspect reads each array straight
 * from this asset, so edits here reach every aspect that uses it.
 */
using System;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "CustomEquipmentAspect", menuName = "Configs/AspectConfigs/Equipment/CustomEquipmentAspect")]
    public class CustomEquipmentAspectConfig : EquipmentAspectConfig<IEquipmentAspect, CustomEquipmentAspect>
    {
        /// <summary>
        /// Guns added after the owner's default guns; when null or empty, the aspect returns only
        /// the default guns.
        /// </summary>
        [SerializeField]
        public GunConfig[] GunsConfigs;
        
        [SerializeField]
        public GameObjectConfig[] Towers;
        
        [SerializeField]
        public GameObjectConfig[] Reinforcements;
        
        [SerializeField]
        public SkillConfig Ultimate;
        
        /// <summary>
        /// Each aspect copies this array as its current-skill list, so skill swaps leave it as it is.
        /// </summary>
        [SerializeField]
        public SkillConfig[] Skills;
        
        [SerializeField]
        public SkillConfig[] Consumables;
        
        [SerializeField]
        public string[] Clothes;
    }
}
