/*
 * Serves as the base for pooling factories. It owns a GameObjectsCache built from the settings
 * passed to the constructor. Every cache lookup and registration is keyed by the int that the
 * derived class returns from GetPrototypeId for a prototype. CacheId exposes the instance id of
 * the cache's settings object.
 */
using Core.Shared.GameLogic.Configs;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.Factories
{
	public abstract class BaseFactory<TObject, TPrototype> 
		where TObject : class, IUseCache
	{
		private readonly GameObjectsCache gameObjectsCache;

		protected abstract int GetPrototypeId(TPrototype prototype);

		protected BaseFactory(GameObjectsCacheConfig settings)
		{
			gameObjectsCache = new GameObjectsCache(settings);
		}

		protected int CacheId
		{
			get { return gameObjectsCache.Settings.GetInstanceID(); }
		}

		public virtual void SendToCache(TObject cachedObject)
		{
			gameObjectsCache.SendToCache(cachedObject);
		}

		protected virtual TObject GetFromCache(TPrototype prototype, Vector3 position, Quaternion rotation)
		{
			return gameObjectsCache.GetObject<TObject>(GetPrototypeId(prototype), position, rotation);
		}

		protected virtual void RegisterInCache(TObject cachedObject, TPrototype prototype)
		{
			gameObjectsCache.RegisterInCache(cachedObject, GetPrototypeId(prototype));
		}
	}
}
