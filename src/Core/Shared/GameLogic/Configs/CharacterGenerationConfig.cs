/*
 * Editor asset that gathers the pools and counts used to generate characters: names, fallback
 * equipment, heroes, guns, reinforcements, towers, skills and consumables. It holds data only and
 * does no generation itself.
 */
using System;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Shared.GameLogic.Configs
{
    [CreateAssetMenu(fileName = "CharacterGenerationConfig", menuName = "Configs/OtherConfigs/CharacterGenerationConfig")]
    [Serializable]
    public class CharacterGenerationConfig : ScriptableObject
    {
        /// <summary>
        /// Compile-time constants, not serialized, so they are the same for every asset and cannot
        /// be changed per asset in the inspector.
        /// </summary>
        public const int MAX_COMMON_ITEMS = 5;
        public const int MAX_SKILL_ITEMS = 3;
        public const int MAX_CONSUMABLE_ITEMS = 2;

        /// <summary>
        /// An empty array leaves no names to pick from, which any code using this asset has to
        /// handle.
        /// </summary>
        [SerializeField]
        [Tooltip("Имена для сгененрированных игроков")]
        public string[] Names;

        [Header("Дефолтный Эквипмент")]
        [Tooltip("Дефолтный конфиг эквипмента, если не найдётся нужный.")]
        [SerializeField]
        public UserEquipmentAspectConfig DefaultEquipmentConfig;

        [Header("Персонажи")]
        [Tooltip("Конфиги героев, доступных для генерации.")]
        [SerializeField]
        public GameObjectConfig[] Characters;
        
        /// <summary>
        /// Has no header of its own, so the inspector shows it under the preceding "Персонажи"
        /// header.
        /// </summary>
        [SerializeField]
        public GunConfig[] GunsConfigs;

        /// <summary>
        /// A plain int with no range attribute, so the inspector also accepts zero or negative
        /// values.
        /// </summary>
        [Tooltip("Число дополнительных оружек для генерации.")]
        [Header("Число доп. оружий.")]
        [SerializeField]
        public int CountOfAdditiveGuns = 1;

        /// <summary>
        /// The count is stored apart from the Reinforcements pool, and nothing here requires the
        /// pool to hold at least that many entries.
        /// </summary>
        [Header("Реинфорсменты")]
        [Tooltip("Число реинфорсментов для генерации.")]
        [SerializeField]
        public int CountOfReinforcements = 1;
        
        [SerializeField]
        [Tooltip("Конфиги подкреплений, доступных для генерации.")]
        public GameObjectConfig[] Reinforcements;

        /// <summary>
        /// The count is stored apart from the Towers pool, and nothing here ties the two together.
        /// </summary>
        [Header("Башни")]
        [Tooltip("Число башенок для генерации")]
        [SerializeField]
        public int CountOfTowers = 1;

        [Tooltip("Конфиги башен, доступных для генерации.")]
        [SerializeField]
        public GameObjectConfig[] Towers;
        
        /// <summary>
        /// Has no header, so the inspector shows it under the preceding "Башни" header.
        /// </summary>
        [SerializeField]
        public SkillConfig[] SkillsConfigs;


        /// <summary>
        /// Consumables use SkillConsumableConfig, unlike the SkillConfig entries above.
        /// </summary>
        [Header("Расходники")]
        [SerializeField]
        [Tooltip("Конфиги скилов, доступных для генерации.")]
        public SkillConsumableConfig[] Consumables;
    }
}
