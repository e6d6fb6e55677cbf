/*
 * Asset config for a trace visual, with a particle prefab config, a personal offset, and a line
 * lifetime. CreateAffector passes the config and the owner to TongueVisualAffector.
 */
using System;
using Core.GameLogic.Aspects.Configs.TargetingSystem;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.Visual.Particles;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "TongueVisualAffector", menuName = "Configs/AffectorsConfigs/Other/TongueVisualAffector")]
    public class TongueVisualAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("TracePrefab", "Визуал")]
        public ParticleConfig TracePrefab;
        
        [SerializeFieldName("Offset", "офсет")]
        [SerializeField]
        public PersonalOffsetConfig Offset;
        
        /// <summary>
        /// Per its description, the lifetime should equal frame count times per-frame delay. For
        /// example, 4 frames at 0.05 each give the default 0.2.
        /// </summary>
        [SerializeFieldName("LifeTimeLine", "Время жизни должно соответствовать количеству фреймов умноженных на их делей")]
        [SerializeField]
        public float LifeTimeLine = 0.2f;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new TongueVisualAffector(this, owner);
        }
    }
}
