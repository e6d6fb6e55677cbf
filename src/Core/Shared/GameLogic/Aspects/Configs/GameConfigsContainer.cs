/*
 * Scene singleton that holds the serialized arrays of game configs, plus the raycast and navmesh
 * helper configs, which ConfigsContainer reads when it builds its lookup. Awake keeps the first
 * instance across scene loads and destroys any later one.
 */
using Core.Configs.FireConfigs;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Configures.Upgrades;
using Core.Shared.Visual.Particles;
using Core.Visual;
using JetBrains.Annotations;
using Shared.UnityHelpers;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    public class GameConfigsContainer : MonoBehaviour
    {
        [SerializeField] [UsedImplicitly]
        public string PathToConfigsFolder;

        public static GameConfigsContainer Instance { get; private set; }

        [UsedImplicitly]
        private void Awake()
        {
            // When an instance already exists, the newcomer logs an error, destroys its own
            // GameObject and returns, so Instance always stays on the first container.
            if (Instance != null)
            {
                Debug.LogError("Instance is already initalized!");
                Destroy(gameObject);
                return;
            }

            Instance = this;
            // DontDestroyOnLoad is reached only by the instance that won, so only that one
            // survives scene changes.
            DontDestroyOnLoad(this);
        }

        [SerializeField] [UsedImplicitly]
        public RaycastHelperConfig RaycastHelperConfig;
        [SerializeField]
        public NavMeshHelperConfig NavMeshHelperConfig;
        /// <summary>
        /// ConfigsContainer.AddConfigs skips null entries in these arrays but needs each array to
        /// exist.
        /// </summary>
        [SerializeField]
        public GameObjectConfig[] GameObjectConfigs;

        [SerializeField] 
        public Shared.GameLogic.GameObjects.AffectorConfig[] AffectorsConfigs;

        [SerializeField] 
        public Shared.GameLogic.GameObjects.SkillConfig[] SkillsConfigs;

        [SerializeField] 
        public UpgradesConfig[] UpgradesConfigs;
        
        [SerializeField] 
        public GunConfig[] GunConfigs;
        
        [SerializeField]
        public ParticleConfig[] ParticleConfigs;

        [SerializeField]
        public HatConfig[] HatConfigs;
    }
}
