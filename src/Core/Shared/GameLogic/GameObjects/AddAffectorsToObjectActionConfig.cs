/*
 * Configuration for laying affectors on an object. It holds the affector list, the caster and the
 * target, each given as an object id or an optional sifter, and follow-up action configs. Use has
 * an empty body here.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using JetBrains.Annotations;
using Shared.UnityHelpers.Collections;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// -/- Экшен, который накладывает аффекторы на объекты
    /// </summary>
    [Serializable]
    [SerializeConfigInfo("Экшен, который накладывает аффекторы на объекты")]
    public class AddAffectorsToObjectActionConfig : ActionConfig
    {
        /// <summary>
        /// Аффекторы, которые накладываются на объект
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Affectors", "Аффекторы, которые накладываются на объект")]
        public AffectorConfig[] Affectors;

        /// <summary>
        /// Id of the casting object in the context. CasterObjectSifter is the alternative way to
        /// give it.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("CasterObjectId", " Объект, который кастит")]
        [ShowObjectId]
        public int CasterObjectId;

        /// <summary>
        /// May be left null. Together with CasterObjectId it matches the parameters of
        /// ActionConfig.GetObject, which tries the sifter first and then falls back to the id.
        /// </summary>
        [CanBeNull]
        [SerializeField]
        [ShowObjectId]
        [SerializeFieldName("CasterObjectSifter", "(Или) Сифтер объекта, который кастит")]
        public ContextSiftterIGameObjectConfig CasterObjectSifter;

        /// <summary>
        /// Id of the object that receives the affectors. TargetObjectSifter is the alternative way
        /// to give it.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("TargetObjectId", " Объект, на который будут наклывать эффекторы")]
        [ShowObjectId]
        public int TargetObjectId;

        /// <summary>
        /// May be left null. Like the caster pair, it fits GetObject's sifter-then-id lookup.
        /// </summary>
        [CanBeNull]
        [SerializeField]
        [SerializeFieldName("TargetObjectSifter", "(Или) Сифтер объекта, на который будут наклывать эффекторы")]
        [ShowObjectId]
        public ContextSiftterIGameObjectConfig TargetObjectSifter;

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
