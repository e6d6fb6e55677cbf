/*
 * Persistent scene object that gathers the configs listed by GameConfigsContainer into one lookup.
 * Awake keeps it across scene loads and registers it in SharedSingletons. If no
 * GameConfigsContainer instance exists yet, Awake instantiates the assigned prefab, and then it
 * builds the collection. Configs that implement IPlayfabIdConfig with a non-empty PlayFabId are
 * stored under that id, and all others are stored without a key. Callers fetch configs by id or by
 * number, can iterate them, or can ask for a config's number.
 */
using Core.Configs.TargetingSystem;
using JetBrains.Annotations;
using Shared.UnityHelpers;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    public class ConfigsContainer : MonoBehaviour
    {
        [SerializeField] [UsedImplicitly]
        private GameObject gameObjectContainerPrefab;

        /// <summary>
        /// Filled only in InitializeConfigs, so calls to the lookup methods before Awake has run
        /// will find it unset.
        /// </summary>
        private TripleNetworkCollection<string, ScriptableObject> networkSynchedConfigs;

        public RaycastHelperConfig RaycastHelperConfig { get; private set; }
        public NavMeshHelperConfig NavMeshHelperConfig { get; private set; }

        /// <summary>
        /// Lookup by the PlayFab id string, which only matches configs that were added with a
        /// non-empty id in AddConfig.
        /// </summary>
        public TConfig GetConfig<TConfig>(string playFabId) where TConfig : ScriptableObject
        {
            return networkSynchedConfigs.SafelyGetValue<TConfig>(playFabId);
        }

        public TConfig GetConfig<TConfig>(int configNumber) where TConfig : ScriptableObject
        {
            return networkSynchedConfigs.SafelyGetValue<TConfig>(configNumber);
        }

        public void ForEach<TConfig>(System.Action<TConfig> action) where TConfig : ScriptableObject
        {
            networkSynchedConfigs.ForEach(action);
        }

        /// <summary>
        /// Reverse lookup for a config instance; together with the int overload of GetConfig, it
        /// lets a config be referred to by number instead of by object.
        /// </summary>
        public int GetConfigNumber(ScriptableObject config)
        {
            return networkSynchedConfigs.GetNumber(config);
        }

        #region UnityMethods

        [UsedImplicitly]
        private void Awake()
        {
            // DontDestroyOnLoad given a component applies to the component's GameObject, which
            // must be a root object for this to work.
            DontDestroyOnLoad(this);
            SharedSingletons.ConfigsContainer = this;

            // InitializeConfigs reads GameConfigsContainer.Instance right after this, so the
            // instance must exist by then, either already in the scene or through the prefab
            // instantiated here.
            if (GameConfigsContainer.Instance == null)
            {
                Instantiate(gameObjectContainerPrefab);
            }

            InitializeConfigs();
        }

        private void InitializeConfigs()
        {
            networkSynchedConfigs = new TripleNetworkCollection<string, ScriptableObject>();

            var gameConfigs = GameConfigsContainer.Instance;

            // The seven arrays are added in this fixed order, one after another, into the same
            // collection.
            AddConfigs(gameConfigs.GameObjectConfigs);
            AddConfigs(gameConfigs.AffectorsConfigs);
            AddConfigs(gameConfigs.SkillsConfigs);
            AddConfigs(gameConfigs.UpgradesConfigs);
            AddConfigs(gameConfigs.GunConfigs);
            AddConfigs(gameConfigs.ParticleConfigs);
            AddConfigs(gameConfigs.HatConfigs);

            // The two helper configs are kept as separate properties and are not added to the
            // collection.
            RaycastHelperConfig = gameConfigs.RaycastHelperConfig;
            NavMeshHelperConfig = gameConfigs.NavMeshHelperConfig;
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Null entries, such as empty slots in an Inspector array, are skipped. The array itself
        /// must not be null, because foreach on a null array throws.
        /// </summary>
        private void AddConfigs(System.Collections.Generic.IEnumerable<ScriptableObject> configs)
        {
            foreach (var config in configs)
            {
                if (config != null)
                {
                    AddConfig(config);
                }
            }
        }

        private void AddConfig(ScriptableObject someConfig)
        {
            // The as cast yields null for configs that do not implement IPlayfabIdConfig, which
            // sends them to the unkeyed branch.
            var playfabIdConfig = someConfig as IPlayfabIdConfig;

            // A config that has the interface but a null or empty PlayFabId is also added without
            // a key, so it can then only be reached by number or by iteration.
            if (playfabIdConfig == null || string.IsNullOrEmpty(playfabIdConfig.PlayFabId))
            {
                networkSynchedConfigs.Add(someConfig);
            }
            else
            {
                networkSynchedConfigs.Add(playfabIdConfig.PlayFabId, someConfig);
            }
        }

        #endregion
    }
}
