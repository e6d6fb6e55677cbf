/*
 * Attaches extra mesh objects to a gun's visual model. On activation it builds one object per
 * configured part, once until release, shows them and parents them under the gun's visual root.
 * Disabling the gun hides them. Release returns them to the factory cache and empties the list, so
 * the next activation builds them again.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Factories;

namespace Core.Visual.Guns.GunMuzzleFlash
{
	public class GunMeshPart : GunVisualPartBase<GunVisualObject, GunMeshPartConfig>
	{
		/// <summary>
		/// Pairs each created object with the options it came from, so re-parenting can look up its
		/// RootName.
		/// </summary>
		private struct GunMesh
		{
			public GunMeshPartConfig.MeshOptions MeshOptions;
			public IVisualObject CreatedObject;
		}

		private GunMeshPartConfig meshConfig;
		private List<GunMesh> createdObjects = new List<GunMesh>();

		public GunMeshPart(GunVisualObject gun, GunMeshPartConfig config) : base(gun, config)
		{
			meshConfig = config;
		}

		protected override void AfterChangeOwner()
		{
		}

		protected override void OnRelease()
		{
			DestroyMesh();
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			CreateMesh();
			foreach (var data in createdObjects)
			{
				var mesh = data.CreatedObject;
				if (mesh == null)
					continue;
				mesh.gameObject.SetActive(true);
			}
		}

		protected override void OnDisableGun()
		{
			foreach (var data in createdObjects)
			{
				var mesh = data.CreatedObject;
				if (mesh == null)
					continue;
				mesh.gameObject.SetActive(false);
			}
		}

		protected override void OnUpdate()
		{
		}

		protected override void OnFirePhaseChanged(FirePhase newPhase)
		{
		}

		public override void SetVisualRoot(IVisualTransform rooTransform)
		{
			base.SetVisualRoot(rooTransform);
			foreach (var mesh in createdObjects)
			{
				if (rooTransform != null)
				{
					// Each part goes under its own RootName node, or under the gun's
					// ParentNodeName when RootName is empty; a null root detaches every part
					// instead.
					var rootName = string.IsNullOrEmpty(mesh.MeshOptions.RootName)
						? Gun.ParentNodeName
						: mesh.MeshOptions.RootName;
					rooTransform.AddChild(mesh.CreatedObject, rootName, true);
				}
				else
				{
					mesh.CreatedObject.Parent = null;
				}
			}
		}

		private void CreateMesh()
		{
			// Repeated activations reuse the existing objects until DestroyMesh clears the list.
			if (createdObjects.Count > 0)
				return;
			foreach (var meshItem in meshConfig.PartsForCreate)
			{
				var mesh = Client.Game.GameObjectFactory.CreateObject(Owner.Position, Owner.transform.rotation, meshItem.MeshPrefab);
				var gunVisualObject = mesh.gameObject.GetComponent<GunVisualObject>();
				if (gunVisualObject != null)
				{
					// Parts that carry a GunVisualObject are initialized against this part's gun,
					// with the other arguments null.
					gunVisualObject.InitializeGunVisualObject(null, Gun.Gun, null);
				}
				createdObjects.Add(new GunMesh()
				{
					CreatedObject = mesh,
					MeshOptions = meshItem
				});
			}

			// Parenting happens once after all parts exist, using the gun's current root.
			SetVisualRoot(Gun.RooTransform);
		}

		private void DestroyMesh()
		{
			foreach (var createdObject in createdObjects)
			{
				Client.Game.GameObjectFactory.SendToCache(createdObject.CreatedObject);
			}

			createdObjects.Clear();
		}
	}
}
