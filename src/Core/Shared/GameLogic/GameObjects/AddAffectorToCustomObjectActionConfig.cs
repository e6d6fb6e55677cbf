using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.Collections;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// -/- Экшен, который накладывает аффекторы на кастомный объект
    /// </summary>
    [Serializable]
    [SerializeConfigInfo("Экшен, который накладывает аффекторы на кастомный объекты")]
    public class AddAffectorToCustomObjectActionConfig : ActionConfig
    {
        /// <summary>
        /// Аффекторы, которые накладываются на объект
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Affectors", "Аффекторы, которые накладываются на объект")]
        public AffectorConfig[] Affectors;

        /// <summary>
        /// Context id of the caster.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("CasterObjectId", " Объект, который кастит")]
        [ShowObjectId]
        public int CasterObjectId;

        /// <summary>
        /// Despite its name, this is a sifter config for the target, not an id.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("TargetObject", " Объект, на который будут наклывать эффекторы")]
        public CustomIGameObjectSifterConfig TargetObjectId;

        /// <summary>
        /// Список действий, которые нужно вызывать для собственного обьекта аспектов.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Actions", "Список действий, которые выполнятся")]
        public ActionConfig[] ActionConfigs;

        /// <inheritdoc />
        public override void Use(ProcessContext processContext)
        {
        }
    }
}
