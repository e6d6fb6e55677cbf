/*
 * Serialized Unity asset settings for the capture-points boss spawner, creatable from the asset
 * menu. Through AspectConfigBase it pairs the IBossSpawnerAspect interface with
 * CapturePointsBossSpawnerAspect, which reads these values back with GetConfig.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visual.Particles;
using UnityEngine;

namespace Core.Configs.FireConfigs
{
    /// <summary>
    /// Spawner Boss'ов.
    /// </summary>
    [CreateAssetMenu(fileName = "CapturePointsBossSpawnerConfig", menuName = "Configs/AspectConfigs/BossSpawners/CapturePointsBossSpawnerConfig")]
    [System.Serializable]
    public class CapturePointsBossSpawnerConfig : AspectConfigBase<IBossSpawnerAspect, CapturePointsBossSpawnerAspect>
    {
        /// <summary>
        /// Boss and bonus objects are referenced as GameObjectConfig assets, not as prefabs.
        /// </summary>
        [SerializeField]
        public GameObjectConfig BossConfig;

        [SerializeField]
        public GameObjectConfig BonusConfig;

        [SerializeField]
        public float RespawnDelay;

        [SerializeField]
        public float Radius;

        [SerializeField]
        public ParticleConfig ParticleConfig;

        [SerializeField]
        public SkillConfig SkillConfig;
    }
}
