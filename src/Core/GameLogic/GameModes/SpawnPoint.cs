/*
 * Marks a spawn location for a team and spawn phase, and uses a trigger sphere to track which
 * player-group objects stand on it. HasCollider must be set to true before
 * ConfigureColliderRadius, because that method only resizes an existing collider. IsFree reports
 * true once no tracked player remains inside.
 */
using Core.Shared.GameLogic.GameObjects;
using Shared.Core.Groups;
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.GameModes
{
	public class SpawnPoint : MonoBehaviour
	{
		/// <summary>
		/// Holds the player objects currently inside the trigger; because it is a set, a repeated
		/// enter for the same object counts once.
		/// </summary>
		private HashSet<IGameObject> objectsInside = new HashSet<IGameObject>();
		
		public Team Team;

		public int SpawnPhaseIndex;

		public bool IsFree
		{
			get { return objectsInside.Count == 0; }
		}

		public bool HasCollider
		{
			get { return GetComponent<SphereCollider>() != null; }
			set
			{
				SphereCollider collider = GetComponent<SphereCollider>();
				if (value)
				{
					if (collider == null)
					{
						collider = gameObject.AddComponent<SphereCollider>();
					}
					collider.isTrigger = true;
					// Layer 2 is Unity's built-in Ignore Raycast layer, so the trigger sphere does
					// not block raycasts.
					gameObject.layer = 2;
				}
				else
				{
					if (collider != null)
					{
						// Unity defers Destroy to the end of the frame, so HasCollider can still
						// read true until then.
						Destroy(collider);
					}	
				}
			}
		}
		
		/// <summary>
		/// Задает радиус коллайдера точек спавна для региона респауна
		/// </summary>
		public void ConfigureColliderRadius(float radius)
		{
			var collider = GetComponent<SphereCollider>();
			if (collider != null)
			{
				collider.radius = radius;
			}
			else
			{
				Debug.LogError("У спавна нет коллайдера для настройки!");
			}
		}

		
		public void OnTriggerEnter(Collider other)
		{
			var obj = other.gameObject.GetIGameObject();
			if (obj != null)
			{
				if (obj.GetGroups.Contains(ObjectGroup.Player))
					objectsInside.Add(obj);
			}
		}

		public void OnTriggerExit(Collider other)
		{
			var obj = other.gameObject.GetIGameObject();
			if (obj != null)
			{
				if (obj.GetGroups.Contains(ObjectGroup.Player))
					objectsInside.Remove(obj);
			}
		}
	}
}
