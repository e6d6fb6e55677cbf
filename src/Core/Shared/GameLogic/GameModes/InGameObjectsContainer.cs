/*
 * Keeps the set of live networked game objects and indexes them two ways: by network id for
 * GetObject, and per aspect interface for ForEach<TAspect>. A per-aspect list is created on the
 * first ForEach<TAspect> for that type. After that, AddGameObject and RemoveGameObject keep it
 * current by scanning each aspect component's interfaces, and they touch only lists that already
 * exist. The remaining queries walk the whole set on each call. OnGameObjectAdded and
 * OnGameObjectRemoved fire after the indexes have been updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Shared;
using Shared.Core.Groups;
using Shared.UnityHelpers.Collections;
using UnityEngine;

namespace Core.Shared.GameLogic.GameModes
{
	public class InGameObjectsContainer
	{
		public Action<INetworkGameObject> OnGameObjectAdded;
		public Action<INetworkGameObject> OnGameObjectRemoved;
		
		private readonly QueuedHashSet<IGameObject>
			allGameObjects = new QueuedHashSet<IGameObject>();		
		//Для получения объекта по айдишнику
		private readonly Dictionary<uint, INetworkGameObject>
			objectsDictionary = new Dictionary<uint, INetworkGameObject>();
		//Закэшированые списки объектов, имеющих аспекты, чтоб не вынимать из запроса в момент отправки команды
		private Dictionary<Type, List<IGameObject>> aspectsContainer = new Dictionary<Type, List<IGameObject>>();
		
		#region PublicMethods
		
		public void AddGameObject(INetworkGameObject newObject)
		{
			if (newObject == null)
			{
				Debug.LogError("You try add null object!");
				return;
			}
			// The object joins the main set before any id check, so an object with a duplicate
			// network id is still stored here.
			allGameObjects.Add(newObject);
			
			var myAspects = newObject.gameObject.GetComponents<IAspect>();
			if (myAspects != null && myAspects.Length > 0)
			{
				foreach (var aspect in myAspects)
				{
					Type aspectInterfaceType = aspect.GetType();
					var aspectInterfaces = aspectInterfaceType.GetInterfaces();
					foreach (var aspectInterface in aspectInterfaces)
					{
						// Only interfaces that already have a list are updated; a type never
						// iterated with ForEach<TAspect> gets no list until
						// GenerateAspectsContainer builds one from the full set.
						if (aspectsContainer.ContainsKey(aspectInterface))
						{
							aspectsContainer[aspectInterface].Add(newObject);
						}
					}
				}
			}

			var netId = GetObjectNetworkId(newObject);
			// On a duplicate network id the first registered object keeps the mapping, while
			// RemoveGameObject later drops the id whichever object is passed.
			if (!objectsDictionary.ContainsKey(netId))
			{
				objectsDictionary.Add(netId, newObject);
			}

			OnGameObjectAdded?.Invoke(newObject);
		}
		
		public void RemoveGameObject(INetworkGameObject objForRemove)
		{
			if (objForRemove == null)
			{
				Debug.LogError("You try remove null object!");
				return;
			}
			var myAspects = objForRemove.gameObject.GetComponents<IAspect>();
			if (myAspects != null && myAspects.Length > 0)
			{
				foreach (var aspect in myAspects)
				{
					Type aspectInterfaceType = aspect.GetType();
					var aspectInterfaces = aspectInterfaceType.GetInterfaces();
					foreach (var aspectInterface in aspectInterfaces)
					{
						if (aspectsContainer.ContainsKey(aspectInterface))
						{
							aspectsContainer[aspectInterface].Remove(objForRemove);
						}
					}
				}
			}
			allGameObjects.Remove(objForRemove);
			
			var netId = GetObjectNetworkId(objForRemove);
			objectsDictionary.Remove(netId);
			OnGameObjectRemoved?.Invoke(objForRemove);
		}
		
		/// <summary>
		/// Returns null for an id that was never added or has since been removed, so callers must
		/// check the result.
		/// </summary>
		public INetworkGameObject GetObject(uint networkId)
		{
			if (objectsDictionary.ContainsKey(networkId))
			{
				return objectsDictionary[networkId];
			}
			FindAndLogNetworkObject(networkId);
			return null;
		}
		
		public IGameObject GetFirstObjectByConfig(GameObjectConfig config)
		{
			foreach (var go in allGameObjects)
			{
				if (go.GameObjectConfig.Equals(config))
				{
					return go;
				}
			}
			return null;
		}
		
		public uint GetObjectNetworkId(INetworkGameObject obj)
		{
			return obj.NetId;
		}
		
		public void ForEach(Action<IGameObject> action)
		{
			allGameObjects.SafeForEach(action);
		}
		
		public void ForEach<TAspect>(Action<TAspect> action) where TAspect : IAspect
		{
			Type aspectType = typeof(TAspect);
			GenerateAspectsContainer(aspectType);

			// Walks backwards so that an action which removes its own object from this list does
			// not shift the entries still to be visited.
			for (int i = aspectsContainer[aspectType].Count - 1; i >= 0; i--)
			{
				// Each object is guarded on its own, so one throwing aspect is logged and the loop
				// carries on with the rest.
				try
				{
					var o = aspectsContainer[aspectType][i];
					if (o == null)
					{
						continue;
					}
					
					o.SafeInvokeAspect(action);
				}
				catch (Exception e)
				{
					Debug.LogError("Troubles when InGameObjectsContainer.ForEach<TAspect>!\n" + e);
				}
			}
		}

		/// <summary>
		/// Runs only the first time a type is requested, and seeds the list with every object in
		/// the set that has at least one IAspect component.
		/// </summary>
		private void GenerateAspectsContainer(Type aspectType)
		{
			if (!aspectsContainer.ContainsKey(aspectType))
			{
				aspectsContainer.Add(aspectType, new List<IGameObject>());
				foreach (var o in allGameObjects)
				{
					var aspect = o.gameObject.GetComponent<IAspect>();
					if(aspect != null)
					{
						aspectsContainer[aspectType].Add(o);
					}
				}
			}
		}

		/// <summary>
		/// Builds a fresh list on each call from objects whose active TAspect is non-null; later
		/// changes to the set do not reach the returned list.
		/// </summary>
		public IEnumerable<TAspect> ListOf<TAspect>() where TAspect : IAspect
		{
			var enumerable = new List<TAspect>();
			TAspect aspect;
			foreach (var gameObject in allGameObjects)
			{
				aspect = gameObject.GetActiveAspect<TAspect>();
				if (aspect != null)
				{
					enumerable.Add(aspect);	
				}
			}

			return enumerable;
		}

		/// <summary>
		/// Has no try/catch, so an exception from the action stops the loop; a null action is
		/// skipped.
		/// </summary>
		public void ForEach(ObjectGroup objectGroup, Action<IGameObject> action)
		{
			foreach (var o in allGameObjects)
			{
				if (o.GetGroups.Contains(objectGroup))
				{
					action?.Invoke(o);
				}
			}
		}

		public List<IGameObject> GetObjectsList(GameObjectConfig gameObjectConfig)
		{
			List<IGameObject> result = new List<IGameObject>();
			foreach (var o in allGameObjects)
			{
				if (o.GameObjectConfig == gameObjectConfig)
				{
					result.Add(o);
				}
			}
			return result;
		}

		/// <summary>
		/// Matches both the config (by ==) and the owning user id; GetObjectCount with the same
		/// arguments counts the same objects.
		/// </summary>
		public List<IGameObject> GetObjectsList(GameObjectConfig gameObjectConfig, short userId)
		{
			List<IGameObject> result = new List<IGameObject>();
			foreach (var o in allGameObjects)
			{
				if (o.GameObjectConfig == gameObjectConfig && o.UserId == userId)
				{
					result.Add(o);
				}
			}
			return result;
		}

		public int GetObjectCount(GameObjectConfig gameObjectConfig)
		{
			var result = 0;
			foreach (var o in allGameObjects)
			{
				if (o.GameObjectConfig == gameObjectConfig)
				{
					result++;
				}
			}
			return result;
		}

		public int GetObjectCount(GameObjectConfig gameObjectConfig,short userId)
		{
			var result = 0;
			foreach (var o in allGameObjects)
			{
				if (o.GameObjectConfig == gameObjectConfig && o.UserId == userId)
				{
					result++;
				}
			}
			return result;
		}

		/// <summary>
		/// For each object with an active TAspect, asks that aspect's owner to send itself to the
		/// cache; a failure is logged for that object and does not stop the loop.
		/// </summary>
		public void SendToCache<TAspect>() where TAspect : IAspect
		{
			foreach (var o in allGameObjects)
			{
				try
				{
					if (o == null)
					{
						continue;
					}
					var aspect = o.GetActiveAspect<TAspect>();
					aspect?.Owner.SendToCache();
				}
				catch (Exception e)
				{
					Debug.LogError("Troubles when InGameObjectsContainer.SendToCache<TAspect>!\n" + e);
				}
			}
		}
		
		#endregion

		#region Helpers
		
		private void FindAndLogNetworkObject(uint networkId)
		{
		}

		#endregion
	}
}
