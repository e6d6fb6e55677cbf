/*
 * Base type for every affector config in this set. It holds the settings all affectors share:
 * conditions, start and dispose actions, visuals, sounds, animation, tags, repeat combining and
 * lifetime. Config<IAffector, IGameObject> exposes Create(owner), which is sealed here and only
 * forwards to the abstract CreateAffector, so each subclass supplies its concrete affector while
 * callers always go through Create.
 */
using System;
using Core.Shared;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.Visual.Particles;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public abstract class AffectorConfig : Config<IAffector, IGameObject>
    {
        /// <summary>
        /// Per its description, an empty array still lets the affector be applied, and when there
        /// are several conditions all of them must hold.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Condition", "условия, при выполнении которых - будет наложен аффектор, если условия нету - также будет наложен аффектор. Если условий несколько, то он складывает их через И(тоесть должны выполнится оба)")]
        public ConditionConfig[] Condition;
        [SerializeField]
        [SerializeFieldName("StartAffectorUseAction", "Экшен, который вызывается на старте аффектора")]
        public ActionConfig[] StartAffectorUseAction;

        /// <summary>
        /// A single config, unlike Condition. The description says it gates both the start actions
        /// and the dispose actions.
        /// </summary>
        [SerializeFieldName("ConditionInAffectorUseAction", "Условие, при выполнении которого будет вызваны StartAffectorUseAction или DisposeAffectorUseAction")]
        [SerializeField]
        public ConditionConfig ConditionInAffectorUseAction;


        [SerializeField]
        [SerializeFieldName("DisposeAffectorUseAction", "Экшен, который вызывается при снятии аффектора")]
        public ActionConfig[] DisposeAffectorUseAction;

        [SerializeField]
        [SerializeFieldName("EffectOption", "Эффект бегающей штуки(визуал)")]
        public EffectOptionConfig EffectOption;

        [SerializeField]
        [SerializeFieldName("IconAffector", "Иконка аффектора, для отображения над персонажем")]
        public Visual.IconAffectorConfig IconAffector;

        /// <summary>
        /// Per the description, this chooses which object is compared in the conditions. The
        /// affected object is the target, and the caster is the default.
        /// </summary>
        [SerializeField]
        [UnityEngine.Serialization.FormerlySerializedAs("CasterInConditions")]
        [SerializeFieldName("TargetToCondition", "Тот, кто будет сравниваться в кондишене, таргетом будет цель на которую налаживается аффектор. По умолчанию - кастер.")]
        [Tooltip("Тот, кто будет сравниваться в кондишене, таргетом будет цель на которую налаживается аффектор. По умолчанию - кастер.")]
        public ContextSiftterIGameObjectConfig CasterInConditions;

        [SerializeFieldName("Tags", "теги(группы) к которым относится аффектор")]
        [SerializeField]
        public AffectorTag[] AffectorTags;

        /// <summary>
        /// CombinationType and TimeCombinationType decide how a new copy of an already applied
        /// affector merges with it: first the affector itself, then its remaining time.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Combination Type", "Определяет как аффекторы комбинируются, если такой аффектор уже наложен")]
        public AffectorCombinationType CombinationType;

        [SerializeField]
        [SerializeFieldName("Time Combination", "Определяет как комбинируется время, если такой аффектор уже наложен")]
        public AffectorTimeCombinationType TimeCombinationType;
        
        /// <summary>
        /// -1 is the default and, per the description, keeps the affector on until it is removed
        /// from outside.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Live Time", "Время жизни аффектора, если установлено: -1 = бесконечно, пока не снимут из вне")]
        public float LiveTime = -1;

        [SerializeFieldName("Particle Configs", "Конфиги эфектов проигрывающихся на обьекте во время действия аффектора")]
        [SerializeField]
        public ParticleConfig[] ParticleConfigs;

        [SerializeFieldName("Sounds Configs", "Конфиги звуков проигрывающихся на обьекте во время действия аффектора")]
        [SerializeField]
        public Visual.Sounds.SoundAffectorConfig[] SoundConfigs;

        [SerializeFieldName("Animation Config", "Конфиг аниматора, который запускается и останавливается согласно времени действия аффектра.")]
        [SerializeField]
        public SimpleAnimationsSetConfig AnimationConfig;

        [SerializeField]
        [SerializeFieldName("Visual Parts", "Конфиги визуальных частей которыйе надо добавить или скрыть.")]
        public Core.GameLogic.Aspects.Configs.Visual.VisualPartBaseConfig[] VisualParts;
        
        /// <summary>
        /// Unlike the fields above, it has no SerializeFieldName label. It starts as a
        /// default-constructed ComplexFloatData.
        /// </summary>
        public ComplexFloatData LifeTimeFloatData = new ComplexFloatData();

        /// <summary>
        /// Each subclass builds its affector here. Most configs in this set ignore owner and pass
        /// only themselves.
        /// </summary>
        protected abstract IAffector CreateAffector(IGameObject owner);

        /// <summary>
        /// Being sealed, it leaves CreateAffector as the only point where subclasses shape
        /// creation.
        /// </summary>
        public sealed override IAffector Create(IGameObject owner)
        {
	        return CreateAffector(owner);
        }

    }
}
