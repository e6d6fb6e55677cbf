/*
 * Builds particle effects for the proxy-aware network factory, covering the non-proxy path. A
 * config's particle options supply the prefab. New and reused objects are initialized with that
 * config, and an optional callback then receives the raw object. Cache entries are keyed by the
 * config's instance id.
 */
using System;
using Core.Shared.Factories;
using Core.Shared.Visual.Particles;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.Factories
{
    public class ParticleObjectFactory : ProxyNetworkObjectFactory<IParticleObject, ParticleConfig, ParticleFabricCreationType, ProxyParticleObject>
    {
        public ParticleObjectFactory(GameObjectsCacheConfig settings) : base(settings)
        {
        }

        protected override IParticleObject CreateNewNotProxyObject(Vector3 position, Quaternion rotation,
            ParticleFabricCreationType creationType, ParticleConfig prototype)
        {
            var options = prototype.GetParticleOptions();
            // A missing prefab is logged with the config name and yields null.
            if (options.ParticlePrefab == null)
            {
                Debug.LogErrorUI($"missed FX prefab in config: {prototype.name}");
                return null;
            }
            var inst = UnityEngine.Object.Instantiate(options.ParticlePrefab, position, rotation);
            IParticleObject particleObject = inst.GetComponent<IParticleObject>();
            // Null when the prefab has no IParticleObject component.
            return particleObject;
        }

        protected override void InitializeNewNotProxyObject(IParticleObject newObject, ParticleFabricCreationType creationType,
            ParticleConfig prototype, short userId, Action<IParticleObject> rawObjectAction = null)
        {
            // A null object from CreateNewNotProxyObject skips Initialize, but the callback still
            // runs and receives null.
            if(newObject != null)
                newObject.Initialize(prototype);
            rawObjectAction?.Invoke(newObject);
        }

        protected override void PrepareForReuseNotProxyObject(IParticleObject cachedObject, Vector3 position, Quaternion rotation,
            ParticleConfig prototype, short userId, Action<IParticleObject> rawObjectAction = null)
        {
            // Reused objects get their new pose and the same Initialize call as new ones before
            // the callback runs.
            cachedObject.transform.position = position;
            cachedObject.transform.rotation = rotation;
            cachedObject.Initialize(prototype);
            rawObjectAction?.Invoke(cachedObject);
        }

        protected override int GetPrototypeId(ParticleConfig prototype)
        {
            return prototype.GetInstanceID();
        }
    }
}
