/*
 * Holds editor-set data for removing affectors: the affector configs to remove and int ids of the
 * caster and of the target carrying them.
 */
using System;
using Core.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    [System.Serializable]
    [SerializeConfigInfo("Экшен, который снимает аффекторы ")]
    public class DisposeAffectorToObjectActionConfig : ActionConfig
    {
        [SerializeFieldName("Affectors", "Аффекторы которые должны быть сняты")]
        [SerializeField]
        public AffectorConfig[] Affectors;

        /// <summary>
        /// Stored as a plain int id; ShowObjectId lets the editor present it as an object.
        /// </summary>
        [ShowObjectId]
        [SerializeFieldName("CasterObjectId", " Кастер")]
        [SerializeField]
        public int CasterObjectId;

        /// <summary>
        /// Same id scheme as CasterObjectId, naming the object that carries the affectors.
        /// </summary>
        [ShowObjectId]
        [SerializeFieldName("TargetObjectId", "Таргет, на котором висит аффектор")]
        [SerializeField]
        public int TargetObjectId;
        
        public override void Use(ProcessContext processContext)
        {
        }
    }
}
