/*
 * A serializable body prefab plus extra part prefabs; it can instantiate a SkinnedMeshesSet under
 * a parent and derive an id from its prefabs.
 */
using System;
using Core.Shared.GameLogic.Behaviours;
using UnityEngine;
using JetBrains.Annotations;

namespace Core.Visual
{
	
	[Serializable]
	public struct SkinnedMeshesSetPrefab : IHasInstanceID
	{
		[SerializeField, UsedImplicitly]
		public GameObject BodyPrefab;
		
		[SerializeField, UsedImplicitly]
		public GameObject[] OtherPartPrefabs;

		public SkinnedMeshesSet InstantiateTo(Transform parent)
		{
			return new SkinnedMeshesSet(this, parent);
		}

		public int GetInstanceID()
		{
			// Concatenates the body id with each part's id, where a null part adds nothing, then
			// hashes the string: ids 10 and -4 hash "10-4".
			string id = BodyPrefab.GetInstanceID().ToString();
			foreach (var part in OtherPartPrefabs)
			{
				id += part?.GetInstanceID();
			}
			return id.GetHashCode();
		}
	}
}
