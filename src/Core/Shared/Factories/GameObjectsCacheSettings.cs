/*
 * Scene component that, in Awake, stores itself in the static Instance and replaces the client
 * factories on Client.Game with new ones built from its serialized configs. The game object
 * factory and the gun visual factory share the same cache config. RefreshFactories rebuilds all
 * five factories.
 */
using Core.Factories;
using Core.Sounds;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Shared.Factories
{
    public class GameObjectsCacheSettings : MonoBehaviour
    {
        [UsedImplicitly] [SerializeField] GameObjectsCacheConfig GameObjectsClientCacheConfig;
        [SerializeField] [UsedImplicitly] GameObjectsCacheConfig ParticlesCacheConfig;
        [SerializeField] [UsedImplicitly] GameObjectsCacheConfig SkinnedMeshUnitCacheConfig;
        [UsedImplicitly] [SerializeField] SoundEffectsFactoryConfig SoundEffectsConfig;

        [UsedImplicitly]
        void Awake()
        {
            Instance = this;
            Client.Game.GameObjectFactory   = new GameObjectClientFactory(GameObjectsClientCacheConfig);
            Client.Game.GunVisualFactory    = new GunVisualFactory(GameObjectsClientCacheConfig);
            Client.Game.ParticlesFactory    = new ParticleObjectFactory(ParticlesCacheConfig);
            Client.Game.SoundFactory        = new SoundEffectsFactory(SoundEffectsConfig);
            Client.Game.SkinnedMeshUnitFactory = new SkinnedMeshUnitFactory(SkinnedMeshUnitCacheConfig);
        }

        public static GameObjectsCacheSettings Instance;

        /// <summary>
        /// Calls Awake on the stored instance, so it needs Awake to have run at least once;
        /// otherwise Instance is null.
        /// </summary>
        public static void RefreshFactories()
        {
            Instance.Awake();
        }
    }
}
