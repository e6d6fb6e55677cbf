/*
 * Asset config that lists what happens on a kill: affectors to apply, actions to create, and a
 * context sifter that picks the target for those affectors. CreateAffector wraps it in a
 * CheckKillAffector.
 */
using System;
using Core.GameLogic.Aspects.Configs.TargetingSystem;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("аффектор, который следит за убийствами")]
    [CreateAssetMenu(fileName = "CheckKillAffector", menuName = "Configs/AffectorsConfigs/Other/CheckKillAffector")]
    public class CheckKillAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("UseAffectorsOnKill", "накладываем аффектора при убийстве ")]
        [SerializeField]
        public AffectorConfig[] UseAffectorsOnKill;

        [SerializeField]
        [SerializeFieldName("UseActionOnKill", "создаем экшен при убийстве при убийстве ")]
        public ActionConfig[] UseActionOnKill;

        /// <summary>
        /// Sifter over the context that selects which game object receives UseAffectorsOnKill, per
        /// the description.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("TargetToAffector", "таргет на который будут накладываться аффекторы")]
        public ContextSiftterIGameObjectConfig TargetToAffector;

        /// <summary>
        /// The owner is dropped, and the affector is built from the config alone.
        /// </summary>
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new CheckKillAffector(this);
        }
    }
}
