/*
 * Asset-creatable config for UserEquipmentAspect that adds arrays of gun and skill configs and an
 * ultimate skill to the inherited default gun.
 */
using Core.Shared.GameLogic.GameObjects;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [UnityEngine.CreateAssetMenu(fileName = "UserEquipmentAspect", menuName = "Configs/AspectConfigs/Equipment/UserEquipmentAspect")]
    public class UserEquipmentAspectConfig : EquipmentAspectConfig<IEquipmentAspect, UserEquipmentAspect>
    {
        [Header("Validation & Generation Elements")]
        [SerializeField]
        public global::Core.GameLogic.Guns.GunConfig[] AvaileableGunsConfigs;
        [SerializeField]
        public SkillConfig[] AvaileableSkillsConfigs;
        /// <summary>
        /// UserEquipmentAspect.GetUltimate returns this as is, whatever the equipment holds.
        /// </summary>
        [SerializeField]
        public SkillConfig UltimateSkillConfig;
    }
}
