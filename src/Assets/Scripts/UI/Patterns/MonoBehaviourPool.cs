/*
 * Reuses Component instances of one prefab through a stack: the constructor fills it with
 * countInPool inactive copies under the parent, Take pops one or creates an active one when empty,
 * and Release deactivates an item and pushes it back. Prefabs implementing IPoolObject get OnTake
 * and OnRelease callbacks. Items implementing IAutoReleasable return themselves through their
 * OnNeedRelease event.
 */
namespace Assets.Scripts.UI.Patterns
{
	using System;
	using System.Collections.Generic;
	using Assets.Scripts.UI.Common;
	using Assets.Scripts.UI.Extensions;
	using UnityEngine;

	public class MonoBehaviourPool<T> where T : Component
	{
		private Stack<T> objectsPool;
		private T prefab;
		private Transform parent;
		private Action<T> initializer;

		/// <summary>
		/// Checked once on the prefab, so every instance is assumed to share the same interface.
		/// </summary>
		private bool isInheritPoolObjectInterface;

		public MonoBehaviourPool(T prefab, Transform parent, int countInPool)
		{
			this.parent = parent;
			this.prefab = prefab;

			this.objectsPool = new Stack<T>(countInPool);
			this.isInheritPoolObjectInterface = prefab is IPoolObject;

			for (var i = 0; i < countInPool; i++)
			{
				var item = this.CreateItem(prefab);
				this.objectsPool.Push(item);
			}
		}

		/// <summary>
		/// Runs the initializer on items already in the pool; items created later receive it from
		/// CreateItem.
		/// </summary>
		public void Initialize(Action<T> initializer)
		{
			this.initializer = initializer;

			foreach (var poolItem in this.objectsPool)
			{
				initializer(poolItem);
			}
		}

		private T CreateItem(T template, bool isEnabled = false)
		{
			var createdItem = GameObject.Instantiate(template);
			createdItem.gameObject.SetActive(isEnabled);
			createdItem.transform.SetParent(this.parent, false);

			this.initializer.SafeInvoke(createdItem);

			if (createdItem is IAutoReleasable<T>)
			{
				var autoReleasable = (IAutoReleasable<T>)createdItem;
				autoReleasable.OnNeedRelease += this.Release;
			}

			return createdItem;
		}

		public T Take()
		{
			T item;

			if (this.objectsPool.Count > 0)
			{
				item = this.objectsPool.Pop();
				item.gameObject.SetActive(true);
			}
			else
			{
				item = this.CreateItem(this.prefab, isEnabled: true);
			}

			if (this.isInheritPoolObjectInterface)
			{
				((IPoolObject)item).OnTake();
			}

			return item;
		}

		public void Release(T item)
		{
			if (item != default(T))
			{
				// An item whose game object was destroyed is not pushed back, but OnRelease still
				// runs.
				if (item.gameObject != null)
				{
					item.gameObject.SetActive(false);
					this.objectsPool.Push(item);
				}

				if (this.isInheritPoolObjectInterface)
				{
					((IPoolObject)item).OnRelease();
				}
			}
		}

		public int IndicatorPrefabInstanceID()
		{
			return prefab.gameObject.GetInstanceID();
		}
	}
}
