/*
 * Asset config that checks damage under a key and applies affectors when conditions hold.
 * DamageKey names the damage entry, Target is a context sifter that picks whose damage is checked,
 * and AffectorConfig lists what to apply. CreateAffector builds a TongueAffector.
 */
using System;
using Core.GameLogic.Aspects.Configs.TargetingSystem;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "TongueAffector", menuName = "Configs/AffectorsConfigs/Other/TongueAffector")]
    public class TongueAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("DamageKey", "ключ по которому мы проверяем дамаг")]
        [SerializeField]
        public string DamageKey;
        
        /// <summary>
        /// The field shares its name with its element type, so inside this class the bare name
        /// AffectorConfig can denote either.
        /// </summary>
        [SerializeFieldName("AffectorConfig", "аффекторы, которые навешиваем на таргет при выполнении условий")]
        [SerializeField]
        public AffectorConfig[] AffectorConfig;
        
        [SerializeFieldName("Target", "таргет, у которого проверяем нанесение дамаги")]
        [SerializeField]
        public ContextSiftterIGameObjectConfig Target;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new TongueAffector(this);
        }
    }
}
