using Core.Shared.GameLogic.Aspects;
using Shared.UnityHelpers.Collections;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// -/- Экшен, который накладывает указанные аффекторы на объект
    /// </summary>
    [System.Serializable]
    [SerializeConfigInfo("Накладывает указанные аффекторы на объект")]
    public class AttachAffectorsActionConfig : ActionConfig
    {
        /// <summary>
        /// Аффекторы, которые накладываются на объект
        /// </summary>
        [SerializeField]
        [SerializeFieldName("AffectorsConfigs", "Список аффекторов, которые накладываются на объект")]
        public AffectorConfig[] AffectorsConfigs;

        /// <summary>
        /// Сифтер для получения нужного обьекта
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Target", "Объект, на который нужно наложить аффекторы")]
        public ContextSiftterIGameObjectConfig Target;
        
        /// <summary>
        /// Обьект на кастера
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Caster", "Объект на который накладывается аффектор")]
        [ShowObjectId]
        public int CasterId;

        /// <inheritdoc />
        public override void Use(ProcessContext processContext)
        {
        }
    }
}
