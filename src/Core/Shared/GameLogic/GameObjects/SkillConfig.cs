/*
 * Asset describing one skill: its PlayFabId, tags, cast conditions, three ordered action lists,
 * rage cost, cooldown and cast timing, targeting and visual configs, stop conditions and
 * ControlSkillTransaction. Create turns the asset into a runtime Skill bound to an owner.
 * SkillExtensions.GetSkill uses ControlSkillTransaction to choose which object's cast-skills
 * aspect to search and PlayFabId to find the skill there.
 */
using System.Collections.Generic;
using Core.Configs.TargetingSystem;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configures;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;
using Core.Shared.GameLogic.GameObjects.CastSkills;
using Core.Shared.Visual;

namespace Core.Shared.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "SkillConfig.skill.asset", menuName = "Configs/SkillConfigs/DefaultSkillConfig")]
    [SerializeConfigInfo("Базовый конфиг скила.")]
    [ItsCreateIGameObject]
    public class SkillConfig : Config<ISkill, IGameObject>, IPlayfabIdConfig
    {
        [SerializeFieldName("PlayFabId", "Уникальный PlayFabId, используется как для сохранения на плейфаб, так и для связи с UI")]
        [SerializeField] public string playFabId;

        [SerializeFieldName("SkillTags", "тэги нашего скила")]
        [SerializeField] public SkillTags[] SkillTags;

        [SerializeFieldName("Cast Conditions", "Список кондишенов, которым необходимо выполниться чтобы скил можно было скастить\nВАЖНО: в Caster и Target кондишенов будет передан владелец абилки!\nВАЖНО: Контекст не будет доступен!")]
        [SerializeField] public ConditionConfig[] CastConditions;

        [SerializeFieldName("Cast Actions", "Экшены которые выполняются первыми. По сути ещё до появления каст бара.")]
        [SerializeField, ObjectIsCreated] public ActionConfig[] CastActions;

        [SerializeFieldName("Use Actions", "Основные Экшены, выполняются когда каст бар закончился. Создавать обьекты стоит тут.")]
        [SerializeField, ObjectIsCreated] public ActionConfig[] UseActions;

        [SerializeFieldName("PostUse Actions", "Экшены выполняемые после основных. В них уже будут доступны обьекты созданные в основных.")]
        [SerializeField] public ActionConfig[] PostUseActions;

        [SerializeField, SerializeFieldName("Rage cost", "Сколько нужно ярости дял использования.")]
        public float RageCost;

        [SerializeField, SerializeFieldName("CoolDown Time", "Время, в течение которого абилку нельзя использовать повторно")]
        public float CoolDownTime;

        /// <summary>
        /// If ComplexFloatData implements IComplexData, UpgradeElement's scan of public fields
        /// picks this up as an upgradable field and reads its Id.
        /// </summary>
        public ComplexFloatData CoolDownTimeData = new ComplexFloatData();

        [SerializeField, SerializeFieldName("Save CoolDown Time", "Если true то при инициализации абилки будет учитываться время её последнего использования. Актуально для сохранения КД при морфинге.")]
        public bool SaveCoolDownTime = true;

        [SerializeFieldName("Cast Skill In Invise", "Если true, то мы сможем кастить скилы в инвизе")]
        [SerializeField] public bool CastSkillInInvis;

        [SerializeField, SerializeFieldName("Cast Time", "Время, в течение которого идет каст")]
        public float CastTime;

        [SerializeField, SerializeFieldName("Is Interruptable", "Можно ли прервать каст")]
        public bool IsInterruptedCast;
        /// <summary>
        /// Like CoolDownTimeData, a public complex value kept next to the plain CastTime float.
        /// </summary>
        public ComplexFloatData CastTimeData = new ComplexFloatData();

        [SerializeFieldName("I Interrupt Cast", "эта способность может прерывать другие способности - НЕ ГОТОВО - бейте программистов")]
        [SerializeField] public bool IInterruptCast;

        [SerializeField, SerializeFieldName("Targeting Config", "Таргетинг влияет на направление каста скила\nЕсли не установлен, скил не будет пытаться таргититься.")]
        public TargetingConfig TargetingConfig;

        [SerializeField, SerializeFieldName("Visual Config", "Конфиг визуала для данной способности. Сам конфиг настраивается и обрабатывается только на клиенте.")]
        public SkillVisualConfig VisualConfig;

        [SerializeField, SerializeFieldName("StoppingConditionsInCast",
            "условия при которых возможны прерывания каста скила или его продолжение")]
        public StoppingConditionsInCast[] StoppingConditionsInCast;

        [SerializeFieldName("Stop Movement When Casting", "Флаг определяет возможен ли каст на ходу(снижается ли снизить скорость до нуля во времч каста)")]
        [SerializeField] public bool StopMovementWhenCasting;

        /// <summary>
        /// Read by SkillExtensions.GetSkill: ByUserObject searches the user object,
        /// ByUserControlledUnit the player unit it controls, and BySelfObject the skill's own
        /// object.
        /// </summary>
        [SerializeField]
        public CastSkillControlTransaction ControlSkillTransaction;

        /// <summary>
        /// Read-only view of playFabId; the field itself stays public and serialized so it can be
        /// edited on the asset.
        /// </summary>
        public string PlayFabId
        {
            get
            {
                return playFabId;
            }
        }

        /// <summary>
        /// Each call builds a new Skill&lt;SkillConfig&gt; bound to this config and the given
        /// owner.
        /// </summary>
        public override ISkill Create(IGameObject owner)
        {
            return new Skill<SkillConfig>(this, owner);
        }

        /// <summary>
        /// Returns null here; subclasses may override it to build a dictionary from the parameter.
        /// </summary>
        public virtual Dictionary<string, object> GenerateDictionary(object parameter)
        {
            return null;
        }
    }
}
