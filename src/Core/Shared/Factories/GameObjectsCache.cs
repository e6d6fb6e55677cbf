/*
 * Pools object instances per prefab, keyed by the prefab's instance ID. RegisterInCache links an
 * instance to its prefab ID. SendToCache releases the instance and, for DisableInCache objects,
 * parks it at the configured position and pushes it onto that prefab's stack. GetObject pops an
 * instance, positions it and reinitializes it. An object has to be registered before it is sent to
 * the cache, or it is logged and not pooled.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.Behaviours;
using UnityEngine;

namespace Core.Shared.Factories
{
    public class GameObjectsCache
    {
        /// <summary>
        /// One last-in-first-out stack per prefab ID; a stack is created on the first return for
        /// that ID.
        /// </summary>
        readonly Dictionary<int, Stack<IUseCache>> cachedObjects;
        /// <summary>
        /// Maps an object's own instance ID to the prefab ID it was registered with; DestroyInCache
        /// removes the entry.
        /// </summary>
        readonly Dictionary<int, int>              cachedInstances;

        public GameObjectsCache(GameObjectsCacheConfig settings)
        {
            cachedObjects   = new Dictionary<int, Stack<IUseCache>>();
            cachedInstances = new Dictionary<int, int>();
            Settings        = settings;
        }

        public GameObjectsCacheConfig Settings { get; }

        public void RegisterInCache(IUseCache useCacheObject, IHasInstanceID prefabObject)
        {
            RegisterInCache(useCacheObject, prefabObject.GetInstanceID());
        }

        public void RegisterInCache(IUseCache useCacheObject, Object prefabObject)
        {
            RegisterInCache(useCacheObject, prefabObject.GetInstanceID());
        }

        /// <summary>
        /// Registering again overwrites the prefab link. InitializeCache runs here and again on
        /// every GetObject.
        /// </summary>
        public void RegisterInCache(IUseCache useCacheObject, int prefabId)
        {
            var instanceID = useCacheObject.GetInstanceID();
            cachedInstances[instanceID] = prefabId;
            useCacheObject.InitializeCache();
        }

        /// <summary>
        /// Returns null when the prefab has no stack or an empty one, so the caller has to create a
        /// new instance itself.
        /// </summary>
        public T GetObject<T>(int prefabId, Vector3 position, Quaternion rotation) where T : class, IUseCache
        {
            if (!cachedObjects.ContainsKey(prefabId))
                return null;
            if (cachedObjects[prefabId].Count == 0)
                return null;
            // The cast throws if the pooled object is not a T.
            var result = (T)cachedObjects[prefabId].Pop();
            result.gameObject.transform.position = position;
            result.gameObject.transform.rotation = rotation;
            result.InitializeCache();
            return result;
        }

        public T GetObject<T>(IHasInstanceID prefabObject, Vector3 position, Quaternion rotation) where T : class, IUseCache
        {
            return GetObject<T>(prefabObject.GetInstanceID(), position, rotation);
        }

        public T GetObject<T>(Object prefabObject, Vector3 position, Quaternion rotation) where T : class, IUseCache
        {
            return GetObject<T>(prefabObject.GetInstanceID(), position, rotation);
        }

        public T GetObject<T>(IHasInstanceID prefabObject, Vector3 position) where T : class, IUseCache
        {
            return GetObject<T>(prefabObject.GetInstanceID(), position);
        }

        public T GetObject<T>(Object prefabObject, Vector3 position) where T : class, IUseCache
        {
            return GetObject<T>(prefabObject.GetInstanceID(), position);
        }

        public T GetObject<T>(int prefabId, Vector3 position) where T : class, IUseCache
        {
            return GetObject<T>(prefabId, position, Quaternion.identity);
        }

        public T GetObject<T>(IHasInstanceID prefabObject) where T : class, IUseCache
        {
            return GetObject<T>(prefabObject.GetInstanceID());
        }

        public T GetObject<T>(Object prefabObject) where T : class, IUseCache
        {
            return GetObject<T>(prefabObject.GetInstanceID());
        }

        public T GetObject<T>(int prefabId) where T : class, IUseCache
        {
            return GetObject<T>(prefabId, Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        /// ReleaseCache runs for every receive type before the object is dispatched by type.
        /// </summary>
        public void SendToCache(IUseCache useCacheObject)
        {
            useCacheObject.ReleaseCache();
            switch (useCacheObject.CacheObjectReceiveType)
            {
                // Unregisters the object and returns without pooling it.
                case CacheObjectReceiveType.DestroyInCache:
                    cachedInstances.Remove(useCacheObject.GetInstanceID());
                    return;
                case CacheObjectReceiveType.DisableInCache:
                    break;
                // Unknown receive types are logged and then pooled the same way as DisableInCache.
                default:
                    Debug.LogError("Not implemented CacheObjectReceiveType in cache! Type: " + useCacheObject.CacheObjectReceiveType);
                    break;
            }
            // Detaches the object from its parent and moves it to Settings.DefaultCachePosition
            // while it waits in the pool.
            if (useCacheObject.transform != null)
            {
                useCacheObject.transform.parent   = null;
                useCacheObject.transform.position = Settings.DefaultCachePosition;
            }
            if (cachedInstances.ContainsKey(useCacheObject.GetInstanceID()))
            {
                var prefabID = cachedInstances[useCacheObject.GetInstanceID()];
                // Nothing here checks whether the object is already on the stack.
                if (!cachedObjects.ContainsKey(prefabID))
                    cachedObjects.Add(prefabID, new Stack<IUseCache>());
                cachedObjects[prefabID].Push(useCacheObject);
            }
            else
            {
                // The object has already been released and moved but is never pushed onto a stack.
                Debug.LogError("Пытаемся закинуть в кэш не проиниченный в кэше объект!!! " + useCacheObject.gameObject.name);
            }
        }
    }
}
