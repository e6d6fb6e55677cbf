/*
 * Poolable wrapper for a Unity GameObject that adds cache behaviour to SimpleVisualTransform:
 * taking it from the cache activates the GameObject, and returning it deactivates it.
 */
using Core.GameLogic.Behaviours;
using Core.Shared.GameLogic.Behaviours;
using UnityEngine;
using Core.GameLogic;
using Core.Shared;
using Core.Shared.Factories;
using Core.Shared.GameLogic;
using Core.Visual;


namespace Core.Factories
{
	/// <summary>
	/// Базовая обертка для кешируеомго UnityGameObject.
	/// Наследует SimpleVisualTransform и реализует выключение из сцены.
	/// </summary>
	[DisallowMultipleComponent]
	public class SimpleVisualGameObject : SimpleVisualTransform, IVisualObject, IUseCache, IHasTransform, IMonoBehaviour, IHasInstanceID
	{
		/// <summary>
		/// Fixed value: this wrapper is always disabled while it sits in the cache.
		/// </summary>
		public CacheObjectReceiveType CacheObjectReceiveType { get { return CacheObjectReceiveType.DisableInCache; } }


		////-----------------------------------------
		////Реализация IUseCache:
		////-----------------------------------------
		public void InitializeCache()
		{
			gameObject.SetActive(true);
		}
		public void ReleaseCache()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Explicit interface members that just pass through to the MonoBehaviour's own gameObject
		/// and GetInstanceID.
		/// </summary>
		GameObject IMonoBehaviour.gameObject { get { return base.gameObject; } }

		int IHasInstanceID.GetInstanceID()
		{
			return base.GetInstanceID();
		}
	}
}
