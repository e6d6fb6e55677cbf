/*
 * Adds a create-or-reuse step on top of BaseFactory in two forms. One form's objects also take a
 * creation kind, a user id and a callback; the other takes only position, rotation and prototype.
 * Both CreateObject methods first ask the cache for an object with the prototype's id. Only when
 * none comes back do they build one through the abstract CreateNewObject and register it.
 */
using System;
using Core;
using Core.Shared.GameLogic.Configs;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.Factories
{
	public abstract partial class BaseNetworkObjectFactory<TObject, TPrototype, TCreateType>
		: BaseFactory<TObject, TPrototype>
		where TObject : class, IUseCache
		where TCreateType : struct
	{
		protected BaseNetworkObjectFactory(GameObjectsCacheConfig settings) : base(settings)
		{
		}

		protected abstract TObject CreateNewObject(Vector3 position, Quaternion rotation, TCreateType creationType, TPrototype prototype, short userId, Action<TObject> rawObjectAction);

		protected abstract void PrepareForReuse(TObject cachedObject, Vector3 position, Quaternion rotation, TPrototype prototype, short userId, Action<TObject> rawObjectAction);

		public virtual TObject CreateObject(Vector3 position, Quaternion rotation, TCreateType creationType, TPrototype prototype, short userId, Action<TObject> rawObjectAction = null)
		{
			TObject obj = GetFromCache(prototype, position, rotation);

			// A new object is registered under the prototype's id. A null result from
			// CreateNewObject is returned as is and not registered.
			if (obj == null)
			{
				obj = CreateNewObject(position, rotation, creationType, prototype, userId, rawObjectAction);
				if (obj != null)
				{
					RegisterInCache(obj, prototype);
				}
			}
			else
			{
				// Reused objects are reset by the derived class. The creation kind is not passed
				// here, so it affects only newly built objects, while the callback reaches both
				// paths.
				PrepareForReuse(obj, position, rotation, prototype, userId, rawObjectAction);
			}

			return obj;
		}
	}
	
	public abstract partial class BaseObjectFactory<TObject, TPrototype>
		: BaseFactory<TObject, TPrototype>
		where TObject : class, IUseCache
	{
		protected BaseObjectFactory(GameObjectsCacheConfig settings) : base(settings)
		{
		}

		protected abstract TObject CreateNewObject(Vector3 position, Quaternion rotation, TPrototype prototype);

		protected abstract void PrepareForReuse(TObject cachedObject, Vector3 position, Quaternion rotation, TPrototype prototype);
		
		public virtual TObject CreateObject(Vector3 position, Quaternion rotation, TPrototype prototype)
		{
			TObject obj = GetFromCache(prototype, position, rotation);

			// Same flow as the network variant, without the creation kind, user id or callback.
			if (obj == null)
			{
				obj = CreateNewObject(position, rotation, prototype);
				if (obj != null)
				{
					RegisterInCache(obj, prototype);
				}
			}
			else
			{
				PrepareForReuse(obj, position, rotation, prototype);
			}

			return obj;
		}
	}
}
