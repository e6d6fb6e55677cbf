/*
 * Configures an aura affector. It covers the radius and 2D flag, affectors put on objects inside
 * the aura, affectors reapplied on a timer, and separate conditions for applying affectors and for
 * running actions. It also lists actions run when an object enters. CreateAffector passes only
 * this config to a new AuraAffector.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [CreateAssetMenu(fileName = "AuraAffector", menuName = "Configs/AffectorsConfigs/Other/AuraAffector")]
    [System.Serializable]
    public class AuraAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// A plain float defaulting to 1, unlike the ComplexFloatData radius of
        /// AddAffectorInAuraAffectorConfig.
        /// </summary>
        [SerializeField]
        public float Radius = 1;

        [SerializeField]
        public bool Is2D = true;
        [SerializeField]
        [SerializeFieldName("Affectors InAura", "Аффекторы, которые накладываются при входе в ауру и снимаются при выходе из нее")]
        [ObjectIsCreated]
        public AffectorConfig[] InAuraAffectors;
        
        [SerializeField]
        [SerializeFieldName("Affectors Updatable", "Аффекторы, которые накладываются на обьекты в ауре, с некоторой частотой(заданной в ауре)")]

        public AffectorConfig[] UpdatableAuraAffectors;

        /// <summary>
        /// Defaults to 1. Per the UpdatableAuraAffectors description, it sets how often those
        /// affectors are applied.
        /// </summary>
        [SerializeField]
        public float UpdatableTimeout = 1;
        
        [SerializeField]
        [SerializeFieldName("Condition Config", "Условие, при выполнении которого будут накладываться аффекторы")]
        public ConditionConfig[] ConditionConfig;
        
        /// <summary>
        /// Kept apart from ConditionConfig so that running actions and applying affectors can be
        /// gated by different conditions.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("ConditionConfigByAction", "Условие, при выполнении которого будет вызываться экшен")]
        public ConditionConfig[] ConditionConfigByAction;
        
        [SerializeField]
        [SerializeFieldName("OnEnterCreateActions", "ДСписок конфигов действий, который будут наложены на объект, если объект зашел в ауру")]
        [ObjectIsCreated]
        public ActionConfig[] OnEnterCreateActions;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new AuraAffector(this);
        }
    }
}
