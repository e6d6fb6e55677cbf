/*
 * Resolves a caster and a target for condition checks and evaluates configured conditions on them.
 * For each role, Use takes the object from the custom sifter when one is set; otherwise it reads
 * the context entry keyed by the decimal string of the matching id field. GetCondition combines
 * all ConditionConfig entries with a logical AND and stops at the first false. It falls back to
 * the overridable GetDefaultCondition when the array is empty, and that default returns true.
 */
using System;
using Core.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Экшен, который кастит скил")]
    public class CastSkillActionConfig : ActionConfig
    {
        /// <summary>
        /// Array, so one action config can reference several skills.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Skill", "Скил, который нужно кастить")]
        public SkillConfig[] SkillConfigs;

        /// <summary>
        /// Sifter picking the object that casts, evaluated against the process context.
        /// </summary>
        [SerializeFieldName("Caster", "Катер, тот, кто будет кастить умение")]
        [SerializeField]
        public ContextSiftterIGameObjectConfig CasterObject;
        
        /// <summary>
        /// Must be non-null when GetCondition runs, since its Length is read directly.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Condition Config", "Условие, при выполнении которого будут накладываться аффекторы")]
        public Aspects.Configs.ConditionConfig[] ConditionConfig;

        [SerializeField]
        [ShowObjectId]
        [SerializeFieldName("ConditionCasterObjectId", "Обьект используемый в кондишенах, как кастер")]
        public int ConditionCasterObjectId;

        [SerializeField]
        [ShowObjectId]
        [SerializeFieldName("ConditionCustomCasterObject", "Кастомный обьект используемый в кондишенах, как кастер")]
        public CustomIGameObjectSifterConfig ConditionCustomCasterObject;

        [SerializeField]
        [SerializeFieldName("ConditionTargetObjectId", "Обьект используемый в кондишенах, как таргет")]
        [ShowObjectId]
        public int ConditionTargetObjectId;

        [SerializeField]
        [ShowObjectId]
        [SerializeFieldName("ConditionCustomTargetObject", "Кастомный обьект используемый в кондишенах, как таргет")]
        public CustomIGameObjectSifterConfig ConditionCustomTargetObject;

        [SerializeField]
        [ObjectIsCreated]
        [SerializeFieldName("Post Create Actions", "Действия после создания обьекта")]
        public ActionConfig[] PostCreateActions;
        
        public override void Use(ProcessContext processContext)
        {
            IGameObject caster;
            // Custom sifter takes priority over the id; for example, ConditionCasterObjectId 3
            // with no custom sifter looks up context key "3".
            if (ConditionCustomCasterObject == null)
                caster = processContext.Get<IGameObject>(ConditionCasterObjectId.ToString());
            else
                caster = ConditionCustomCasterObject.Evaluate(processContext);

            IGameObject target;
            // Same precedence as the caster: custom sifter first, otherwise the context entry
            // keyed by ConditionTargetObjectId as a string.
            if (ConditionCustomTargetObject == null)
                target = processContext.Get<IGameObject>(ConditionTargetObjectId.ToString());
            else
                target = ConditionCustomTargetObject.Evaluate(processContext);
        }

        public bool GetCondition(IGameObject caster, IGameObject target)
        {
            // Only an empty array routes to the default, so configs with no conditions pass unless
            // a subclass overrides the default.
            if(ConditionConfig.Length == 0)
                return GetDefaultCondition(caster, target);

            // Short-circuits; for example, with three conditions where the second fails, the third
            // is never evaluated.
            foreach (var conditionConfig in ConditionConfig)
            {
                if (!conditionConfig.GetCondition(caster, target))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Virtual hook that subclasses can override to change the outcome when no conditions are
        /// configured.
        /// </summary>
        public virtual bool GetDefaultCondition(IGameObject caster, IGameObject target)
        {
            return true;
        }
    }
}
