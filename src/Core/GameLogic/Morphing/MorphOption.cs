/*
 * Serializable settings for one morph: a set of affector tags, plus how health and how rage carry
 * over. Each of these is chosen separately for morphing and for returning back, so four migration
 * choices exist in total.
 */
namespace Core.GameLogic.Morphing
{
    using Core.Shared.GameLogic.Aspects;
    using global::Core.Shared.GameLogic.GameObjects;
    using UnityEngine;

    [System.Serializable]
    public struct MorphOption
    {
        [SerializeField]
        [SerializeFieldName("AffectorTags", "Тэги, для аффектора")]
        public AffectorTag[] AffectorTags;

        [SerializeFieldName("HealthBackMigrationType", "Тип миграции жизней")]
        [SerializeField]
        public HealthMigrationType HealthMigrationType;

        [SerializeFieldName("HealthMigrationType", "Тип миграции жизней при возвращении")]
        [SerializeField]
        public HealthMigrationType HealthBackMigrationType;

        /// <summary>
        /// Rage has its own enum but offers the same Ignore, Absolute and Percent choices as
        /// health, plus Last.
        /// </summary>
        [SerializeFieldName("RageMigrationType", "Тип миграции раги")]
        [SerializeField]
        public RageMigrationType RageMigrationType;

        [SerializeFieldName("RageBackMigrationType", "Тип миграции раги при возвращении")]
        [SerializeField]
        public RageMigrationType RageBackMigrationType;
    }

}
